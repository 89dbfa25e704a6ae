/*
 * Writes the type and content as one info-level Debug.Log message, whatever the LogType.
 */
using UnityEngine;

namespace Assets.LorriTra.Core.Scripts.Utils.Errors
{
    public class GameplayLog
    {
        internal static void Log(LogType type, string content)
        {
            Debug.Log(type + " " + content);
        }
    }
}
