/*
 * Data-free PropertyAttribute marker for fields, usable by a Unity property drawer.
 */
using UnityEngine;
namespace Assets.LorriTra.Core.Scripts.Utils.Attributes
{
    public class ReadOnlyAttribute : PropertyAttribute { }
}
