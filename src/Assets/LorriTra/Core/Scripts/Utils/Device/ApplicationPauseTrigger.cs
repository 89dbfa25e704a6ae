/*
 * Static queue of callbacks run by OnPauseEnd: Schedule appends an entry, and each OnPauseEnd call
 * runs every entry, dropping those not marked persistent so they fire once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.LorriTra.Core.Scripts.Utils.Device
{
    public class ApplicationPauseTrigger
    {
        private System.Action onEndPause;
        private static List<ApplicationPauseTrigger> m_Triggers = new List<ApplicationPauseTrigger>();
        private bool m_IsPersistent = false;

        public static void Schedule(Action action, bool isPersistent = false)
        {
            m_Triggers.Add(new ApplicationPauseTrigger() { m_IsPersistent = isPersistent, onEndPause = action});
        }

        public static void OnPauseEnd()
        {
            // Iterates backwards so RemoveAt only shifts entries already visited; a callback that
            // schedules another appends it past the start index, so the new one waits for the next
            // call.
            for (int i = m_Triggers.Count - 1; i >= 0; i--)
            {
                if (m_Triggers[i] != null && m_Triggers[i].onEndPause != null)
                {
                    m_Triggers[i].onEndPause();
                }

                if (!m_Triggers[i].m_IsPersistent)
                {
                    m_Triggers.RemoveAt(i);
                }
            }
        }
    }
}
