using Assets.LorriTra.Core.Scripts.DataSystem.GameConfig;
using System.Reflection;

namespace Assets.Scripts.Utils
{
    public static class DependencyInjector
    {
        static PropertyInfo[] m_CHProperties;

        static bool m_IsInitialized = false; //Garantiza que se inicialice solo cuando se necesite, en caso de que nunca se use no malgastamos recursos

        static void Init()
        {
            if ( m_IsInitialized )
                return;

            m_IsInitialized = true;
            // Read once; InjectCH fills every public property of ICHDependency on the target.
            m_CHProperties = typeof(ICHDependency).GetProperties();
        }

        public static void InjectCH( ICHDependency target, GameConfigurationManager managerCH )
        {
            Init();
            
            foreach ( var chProperty in m_CHProperties)
            {
                // Lookup is by declared property type, so two properties of the same type get the
                // same CH.
                chProperty.SetValue(target, managerCH.GetCH(chProperty.PropertyType));
            }
        }
    }

}
