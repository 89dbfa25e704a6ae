/*
 * Holds a serializable spawn delay band made of a percentage and min/max bounds; ToString joins
 * all three into one line.
 */
using System;

namespace Assets.Scripts.Game.Data.GameConfigurations.FrenzyMode.sub
{
    [Serializable]
    public class DelayBeforeNextSpawn
    {
        public float m_Percentage;
        public float m_Min;
        public float m_Max;

        public override string ToString()
        {
            return "Percentage : " + m_Percentage + ", min : " + m_Min + ", max : " + m_Max;
        }
    }
}
