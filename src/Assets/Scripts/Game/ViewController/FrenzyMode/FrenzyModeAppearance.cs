/*
 * Frenzy mode presentation settings: an ID, a duration, a chest object, an end-tap flag, text
 * strings and icon appearances. The struct is copied by value, but each copy shares the same list
 * and GameObject.
 */
using Assets.Scripts.Game.ViewController.FrenzyMode.sub;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Game.ViewController.FrenzyMode
{
    public struct FrenzyModeAppearance
    {
        public int m_FrenzyModeID;
        public long m_FrenzyModeDuration;
        public GameObject m_ChestAsset;
        public bool m_HasToTapAtEnd;

        public string m_IntroductionTitleText;
        public string m_IntroductionSubTitleText;
        public string m_StartText;
        public string m_FinishText;

        public List<FrenzyIconAppearance> m_IconsAppearances;
    }
}
