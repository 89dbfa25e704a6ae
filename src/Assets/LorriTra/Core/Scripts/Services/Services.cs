/*
 * Creates third-party services lazily by type, and for each service creates one actor per subtype
 * of its actor type. ThirdPartyServiceHandler builds a service on its first Get, passing a shared
 * ThirdPartyContext that carries the global data and the handler itself. Each service's
 * constructor then instantiates its actors with that same context. Destroy on the handler cascades
 * to every service and then to their actors.
 */
using System;
using System.Collections.Generic;
using Assets.LorriTra.Core.Scripts.DataSystem;
using Assets.LorriTra.Core.Scripts.Utils;
using UnityEngine;

namespace Assets.LorriTra.Core.Scripts.Services
{
    public abstract class ThirdPartyService<TThirdPartyActors> : ThirdPartyService
        where TThirdPartyActors : ThirdPartyActor
    {
        protected readonly List<TThirdPartyActors> m_ActorsTPList = new List<TThirdPartyActors>();

        protected ThirdPartyService(ThirdPartyContext context) : base(context)
        {
            // Called from the base constructor, so an override runs before the derived
            // constructor's body.
            CreateActors();
        }
        
        public TActor Get<TActor>()
            where TActor : TThirdPartyActors =>
            m_ActorsTPList.Find(actor => actor is TActor) as TActor;

        public TThirdPartyActors Get(Type type)
        {
            // Requires an exact type match; subclasses of the given type do not count.
            return m_ActorsTPList.Find(actor => actor.GetType() == type);
        }
        
        protected virtual void CreateActors()
        {
            m_ActorsTPList.Clear();
            
            //Create all actors
            foreach (Type type in typeof(TThirdPartyActors).GetAllInheritedTypes())
            {
                // Each type needs a public constructor taking a ThirdPartyContext, or Activator
                // throws.
                TThirdPartyActors actor = Activator.CreateInstance(type, Context) as TThirdPartyActors;
                m_ActorsTPList.Add(actor);
            }
        }

        public bool IsTestDevice
        {
            get
            {
                // True only when there is a save, it holds a LocalUserGSH, and that handler's flag
                // is set.
                return GameSave != null && GameSave.GetGSH<Assets.Scripts.Game.Data.GameSaves.LocalUserGSH>() != null &&
                       GameSave.GetGSH<Assets.Scripts.Game.Data.GameSaves.LocalUserGSH>().IsTestDevice;
            }
        }

        public override void Destroy()
        {
            foreach (TThirdPartyActors actor in m_ActorsTPList) actor.Destroy();
            m_ActorsTPList.Clear();
        }
    }

    public class ThirdPartyServiceHandler
    {
        private readonly List<ThirdPartyService> m_Services = new List<ThirdPartyService>();

        public ThirdPartyServiceHandler(GlobalDataManager globalData)
        {
            // Passes itself in so services can reach other services through the context.
            Context = new ThirdPartyContext(globalData, this);
        }

        private ThirdPartyContext Context { get; }

        public TService Get<TService>() where TService : ThirdPartyService
        {
            for (int i = 0; i < m_Services.Count; i++)
            {
                // Matches with is, so asking for a base service type returns the first service
                // derived from it, in creation order.
                if (m_Services[i] is TService s)
                    return s;
            }

            //Service doesn't exist, create it
            return CreateService<TService>();
        }

        private TService CreateService<TService>() where TService : ThirdPartyService
        {
            // TService needs a public constructor taking a ThirdPartyContext, or Activator throws.
            TService newService = (TService) Activator.CreateInstance(typeof(TService), Context);
            m_Services.Add(newService);
            return newService;
        }

        public void Destroy()
        {
            // Services are destroyed in reverse order of creation.
            for (int i = m_Services.Count - 1; i >= 0; i--)
            {
                m_Services[i].Destroy();
            }

            m_Services.Clear();
        }
    }

    public class ThirdPartyContext
    {
        public ThirdPartyContext(GlobalDataManager globalData, ThirdPartyServiceHandler serviceHandler)
        {
            GlobalData = globalData;
            ServiceHandler = serviceHandler;
        }

        public GlobalDataManager GlobalData { get; }
        public ThirdPartyServiceHandler ServiceHandler { get; }
    }
}
