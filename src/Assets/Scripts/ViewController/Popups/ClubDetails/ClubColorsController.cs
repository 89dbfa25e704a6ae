/*
 * Runs a popup that edits a club's set of colors. Before opening, it gives the view the appearance
 * and the selected color index. Once the view is ready, it paints each color button with the club
 * color at the same index and passes every color-picker change to the caller's change callback. On
 * close, it writes the button colors back into the appearance as hex strings, passes that
 * appearance to the caller's chosen callback, and closes itself.
 */
using Assets.LorriTra.Addons.Scripts.Services.Analytics;
using Assets.LorriTra.Core.Scripts.Router;
using Assets.LorriTra.Core.Scripts.Router.Controller;
using Assets.LorriTra.Core.Scripts.Utils.Errors;
using Assets.Scripts.Game.Data.GameSaves.sub.Club;
using System;
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.ViewController.Popups.ClubDetails
{
    [Assets.LorriTra.Core.Scripts.Router.RouterBase.OpenOnce]
    public class ClubColorsController : DelayViewController<ClubColorsView>
    {
        private readonly ClubAppearance m_SelectedClub;
        private int m_SelectedColor;
        private Action<ClubAppearance> OnAppearanceChosen;
        private event Action OnAppearanceChange;

        public ClubColorsController(ClubAppearance clubAppearance, int selectedColor, Action<ClubAppearance> onAppearanceChosen, Action onApparanceChange)
        {
            ViewID = "ClubColors";
            RouteLayerType = Route.Over;

            m_SelectedClub = clubAppearance;
            m_SelectedColor= selectedColor;

            OnAppearanceChosen = onAppearanceChosen;
            OnAppearanceChange = onApparanceChange;
        }
        public override IEnumerator PreOpenProcess(AsyncProcessReport preLoadReport)
        {
            m_View.m_Appearance = m_SelectedClub;
            m_View.SelectedColor = m_SelectedColor;

            Services.Get<AnalyticsTP>().EventShowScreen(AnalyticsTP.ScreenName.ClubColorsPopup);
            // There is no asynchronous work, so the report completes with OK at once and the
            // coroutine ends.
            preLoadReport.CompleteProcess(ErrorTypes.OK);
            yield break;
        }
        public override void OnViewReady()
        {
            base.OnViewReady();

            // The number of buttons decides how many club colors are read; button i shows club
            // color i.
            for(int i = 0; i < m_View.m_ColorButtons.Count; i++)
                m_View.m_ColorButtons[i].ButtonColor = m_SelectedClub.GetClubColor(i);

            m_View.SelectColor(m_SelectedColor);
            m_View.OnCloseClicked.AddListener(CloseClicked);
            m_View.ColorPicker.OnColorChanged += ApparanceUpdated;
        }
        private void ApparanceUpdated()
        {
            OnAppearanceChange?.Invoke();
        }
        private void CloseClicked()
        {
            // A new array is sized by the number of buttons. For example, pure opaque red becomes
            // "#FF0000FF", since ToHtmlStringRGBA returns eight hex digits without the hash.
            m_View.m_Appearance.m_ClubColors = new string[m_View.m_ColorButtons.Count];
            for (int i = 0; i < m_View.m_ColorButtons.Count; i++)
                m_View.m_Appearance.m_ClubColors[i] = "#" + ColorUtility.ToHtmlStringRGBA(m_View.m_ColorButtons[i].ButtonColor);

            // The callback runs before Close, so the caller gets the appearance while this
            // controller is still open.
            OnAppearanceChosen?.Invoke(m_View.m_Appearance);
            Close(this, false);
        }
        public override void Destroy()
        {
            // Removes both handlers added in OnViewReady before the base teardown.
            m_View.OnCloseClicked.RemoveListener(CloseClicked);
            m_View.ColorPicker.OnColorChanged -= ApparanceUpdated;
            base.Destroy();
        }
    }
}
