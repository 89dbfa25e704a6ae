/*
 * Marks controller classes that RouterLayer.CloseRouteImmediate keeps open on ChangeScene; each
 * subclass must carry it itself.
 */
using System;

namespace Assets.LorriTra.Core.Scripts.Router.RouterBase
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class DontCloseOnSceneChangeAttribute : Attribute
    {
    }
}
