/*
 * A ScriptableObject asset holds sound key strings set in the inspector. It exposes them through
 * static properties so any code can read a key without a reference to the asset. OnEnable stores
 * the asset in the static m_Instance field, and every static getter reads its field through that
 * reference. A KeySounds asset must therefore be loaded and enabled before any getter is used. If
 * several such assets are enabled, the one enabled last is the one every getter reads.
 */
using UnityEngine;

namespace Assets.Scripts.Game.Data.Sounds
{
    [CreateAssetMenu(fileName = "KeySounds", menuName = "Sounds/KeySounds")]
    [System.Serializable]
    public class KeySounds : ScriptableObject
    {
        /// <summary>
        /// Shared by all static getters and set only in OnEnable, so it points to the most recently
        /// enabled asset.
        /// </summary>
        private static KeySounds m_Instance;
        private static KeySounds Instance => m_Instance ? m_Instance : m_Instance;

        /// <summary>
        /// Each field holds the key of one sound, filled in on the asset and returned by the static
        /// property of the same name without the m_ prefix.
        /// </summary>
        public string m_Tap_Open;
        public string m_Tap_Close;
        public string m_Tap_Back;
        public string m_Selection_Tab;
        public string m_Tooltip_Appearance;
        public string m_Swipe_Collect; 
        public string m_Income_GroupReception;
        public string m_Cash_Collection;
        public string m_Suitcase_Open;
        public string m_Banner_Start_Appear;
        public string m_Banner_Start_Disappear;
        public string m_Banner_End_Appear;
        public string m_Banner_End_Disappear;
        public string m_ChestReceiving;
        public string m_Chest_End_Cash;
        public string m_Business_Start;
        public string m_Business_End;
        public string m_Business_CameraFlash;
        public string m_Business_IconAppear;
        public string m_Business_IconDisappear;
        public string m_Matchday_Start;
        public string m_Matchday_End;
        public string m_Business_Loop;
        public string m_CountDown_Tic;
        public string m_CountDown_Beep;
        public string m_Matchday_Loop;
        public string m_MainLoop;
        public string m_NewPlayerRank;
        public string m_PlayerlevelUp_Basic;
        public string m_PlayerlevelUp_NewStar;
        public string m_UserLevelUp_ButtonState;
        public string m_UserLevelUp_PopupAppear;
        public string m_Business_Swipe;
        public string m_Matchday_Swipe;
        public string m_Matchday_IconAppear;
        public string m_NewPlayerRecruited;

        public void OnEnable()
        {
            // Registering here instead of through a lookup lets the static getters work as soon as
            // Unity enables the asset, with no setup call.
            m_Instance = this;
        }

        /// <summary>
        /// The getters do not check m_Instance, so reading one before any KeySounds asset has been
        /// enabled throws a NullReferenceException. Changing a field on the asset at runtime is
        /// seen at once, because nothing is copied.
        /// </summary>
        public static string Tap_Open => m_Instance.m_Tap_Open;
        public static string Tap_Close => m_Instance.m_Tap_Close;
        public static string Tap_Back => m_Instance.m_Tap_Back;
        public static string Selection_Tab => m_Instance.m_Selection_Tab;
        public static string Tooltip_Appearance => m_Instance.m_Tooltip_Appearance;
        public static string Swipe_Collect => m_Instance.m_Swipe_Collect;
        public static string Income_GroupReception => m_Instance.m_Income_GroupReception;
        public static string Cash_Collection => m_Instance.m_Cash_Collection;
        public static string Suitcase_Open => m_Instance.m_Suitcase_Open;
        public static string Banner_Start_Appear => m_Instance.m_Banner_Start_Appear;
        public static string Banner_Start_Disappear => m_Instance.m_Banner_Start_Disappear;
        public static string Banner_End_Appear => m_Instance.m_Banner_End_Appear;
        public static string Banner_End_Disappear => m_Instance.m_Banner_End_Disappear;
        public static string ChestReceiving => m_Instance.m_ChestReceiving;
        public static string Chest_End_Cash => m_Instance.m_Chest_End_Cash;
        public static string Business_Start => m_Instance.m_Business_Start;
        public static string Business_End => m_Instance.m_Business_End;
        public static string Business_CameraFlash => m_Instance.m_Business_CameraFlash;
        public static string Business_IconAppear => m_Instance.m_Business_IconAppear;
        public static string Business_IconDisappear => m_Instance.m_Business_IconDisappear;
        public static string Matchday_Start => m_Instance.m_Matchday_Start;
        public static string Matchday_End => m_Instance.m_Matchday_End;
        public static string Business_Loop => m_Instance.m_Business_Loop;
        public static string CountDown_Tic => m_Instance.m_CountDown_Tic;
        public static string CountDown_Beep => m_Instance.m_CountDown_Beep;
        public static string Matchday_Loop => m_Instance.m_Matchday_Loop;
        public static string MainLoop => m_Instance.m_MainLoop;
        public static string NewPlayerRank => m_Instance.m_NewPlayerRank;
        public static string PlayerlevelUp_Basic => m_Instance.m_PlayerlevelUp_Basic;
        public static string PlayerlevelUp_NewStar => m_Instance.m_PlayerlevelUp_NewStar;
        public static string UserLevelUp_ButtonState => m_Instance.m_UserLevelUp_ButtonState;
        public static string UserLevelUp_PopupAppear => m_Instance.m_UserLevelUp_PopupAppear;
        public static string Business_Swipe => m_Instance.m_Business_Swipe;
        public static string Matchday_Swipe => m_Instance.m_Matchday_Swipe;
        public static string Matchday_IconAppear => m_Instance.m_Matchday_IconAppear;
        /// <summary>
        /// The last getter mirrors m_NewPlayerRecruited; a new key needs both a serialized field
        /// and a matching static property.
        /// </summary>
        public static string NewPlayerRecruited => m_Instance.m_NewPlayerRecruited;


    }
}
