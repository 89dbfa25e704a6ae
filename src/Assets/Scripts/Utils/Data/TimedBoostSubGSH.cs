/*
 * Timer save entry that also stores a boost multiplier. TimedBoostSubGSH reads and writes the
 * factor in its TimedBoostSubGSHData, which keeps the timer's start and duration through
 * TimerData.
 */
using Assets.LorriTra.Core.Scripts.DataSystem.GameSave.Timers;
using Assets.LorriTra.Core.Scripts.Utils.Time;
using System;

namespace Assets.Scripts.Utils.Data
{
	[Serializable]
	public class TimedBoostSubGSH : TimerSubGSH
	{
		/// <summary>
		/// Hides the base Data with a typed view. The `as` cast gives null if the base holds
		/// another TimerData type.
		/// </summary>
		new protected TimedBoostSubGSHData Data => base.Data as TimedBoostSubGSHData;

		/// <summary>
		/// A factor of 1 is treated as neutral, the same value as the field default.
		/// </summary>
		public void NullifyBoost () { Data.m_BoostFactor = 1f; }

		public float BoostFactor
		{
			get => Data.m_BoostFactor;
			set => Data.m_BoostFactor = value;
		}
		public TimedBoostSubGSH(TimedBoostSubGSHData data) : base(data) { }
	}

	[Serializable]
	public class TimedBoostSubGSHData : TimerData
	{
		public float m_BoostFactor = 1f;

		public TimedBoostSubGSHData(long dateStart, long duration, float boostFactor) : base(dateStart, duration) {
			m_BoostFactor = boostFactor;
		}
	}
}
