/*
 * A countdown over a TimerData that holds a start date and a duration, both in milliseconds and
 * both compared with DorrobexDate.NowLong. Each query is computed again on every read. UpdateTimer
 * is polled to raise OnTimeRemainingChange when the remaining time changes and OnTimerOver when
 * the timer becomes over. BuildData sets the starting state for that comparison.
 */
using System;
using Assets.LorriTra.Core.Scripts.Utils.Time;
using UnityEngine;

namespace Assets.LorriTra.Core.Scripts.DataSystem.GameSave.Timers
{
    /// <summary>
    /// A saved countdown: it starts at a date and lasts a duration, both in milliseconds.
    /// </summary>
    [Serializable]
    public class TimerSubGSH
    {
        protected TimerData Data { get; }

        private long m_LastRemainingTime = -1;
        private bool m_WasOver;

        public event Action OnTimeRemainingChange;
        public event Action OnTimerOver;

        public TimerSubGSH(TimerData data)
        {
            Data = data;
        }

        /// <summary>
        /// Takes the current state as the starting point, so a timer that is already over when
        /// built does not raise OnTimerOver on its first UpdateTimer.
        /// </summary>
        public T BuildData<T>() where T : TimerSubGSH
        {
            m_WasOver = IsOver;
            m_LastRemainingTime = RemainingTime;
            return (T)this;
        }

        public long Duration => Data.m_Duration;

        /// <summary>Time left, in ms.</summary>
        public long RemainingTime => Math.Max(0L, Data.m_DateStart + Data.m_Duration - DorrobexDate.NowLong);

        public float RemainingTimeInS => RemainingTime / 1000f;

        /// <summary>
        /// Rounds up, so 1500 ms left shows as 2 seconds and 1 ms left shows as 1.
        /// </summary>
        public int RemainingTimeInSCeil => Mathf.CeilToInt(RemainingTimeInS);

        /// <summary>Part of the duration left, from 1 at the start to 0 at the end.</summary>
        public float RemainingTimeDelta => Data.m_Duration <= 0 ? 0f : Mathf.Clamp01((float)RemainingTime / Data.m_Duration);

        /// <summary>Time elapsed since the timer ended, in ms (0 while it runs).</summary>
        public long OverDuration => Math.Max(0L, DorrobexDate.NowLong - (Data.m_DateStart + Data.m_Duration));

        /// <summary>
        /// RemainingTime is clamped at 0, so this holds from the end date on, and at once when the
        /// duration is 0 or less.
        /// </summary>
        public bool IsOver => RemainingTime <= 0;

        public void RestartTimer()
        {
            // Only the start moves to now, so the timer runs its full duration again and can
            // become over, and raise OnTimerOver, a second time.
            Data.m_DateStart = DorrobexDate.NowLong;
        }

        public void SetDuration(long duration)
        {
            Data.m_Duration = duration;
        }

        public void AddDuration(long duration)
        {
            Data.m_Duration += duration;
        }

        /// <summary>
        /// With start 0, duration 5000 and now 6000, the remaining time is max(0, 5000 - 6000) = 0,
        /// so the timer is over. OnTimerOver fires only on a call where the timer was not over
        /// before, while the change event fires on any millisecond difference.
        /// </summary>
        public void UpdateTimer()
        {
            long remaining = RemainingTime;
            if (remaining != m_LastRemainingTime)
            {
                m_LastRemainingTime = remaining;
                OnTimeRemainingChange?.Invoke();
            }

            bool over = remaining <= 0;
            if (over && !m_WasOver)
            {
                OnTimerOver?.Invoke();
            }
            m_WasOver = over;
        }
    }

    [Serializable]
    public class TimerData
    {
        public long m_DateStart;
        public long m_Duration;

        public TimerData(long dateStart, long duration)
        {
            m_DateStart = dateStart;
            m_Duration = duration;
        }
    }
}
