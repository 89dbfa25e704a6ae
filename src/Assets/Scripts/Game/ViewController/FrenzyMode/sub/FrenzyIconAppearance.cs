/*
 * Holds the settings for one frenzy icon; FrenzyIconSubView reads it to build the icon and passes
 * it back through its click and destroy events.
 */
using UnityEngine;
using Assets.Scripts.Game.ViewController.Player.Card;

namespace Assets.Scripts.Game.ViewController.FrenzyMode.sub
{
    public class FrenzyIconAppearance
    {
        public float m_ArrivalTime;
        public float m_LifeDuration;

        public string m_TextToPrint;
        /// <summary>
        /// A fraction from 0 to 1, which is multiplied by 100 before the roll.
        /// </summary>
        public float m_ChanceToPrintText;
        public float m_TimeBetweenTwoTextPrinting;

        public float m_ChanceToPrintCollectedAmountText;
        public float m_TimeBetweenTwoCollectedAmountTextPrinting;

        public Sprite m_IconAsset;

        public PlayerCardSubController m_PlayerCardAssociated;

        public double m_IncomeValue;
        public string m_IncomeValueText;

        public GameObject m_IconGameObject;

        public float m_Angle;
    }
}
