/*
 * Popup shown when a rewarded ad is cancelled or fails. It logs the screen view, shows the message
 * from the AdsTPInfos it was given, and wires the close, retry and contact buttons. Destroy
 * removes those listeners.
 */
using Assets.LorriTra.Addons.Scripts.Services.Analytics;
using Assets.LorriTra.Addons.Scripts.Services.Ads;
using Assets.LorriTra.Core.Scripts.Router.Controller;
using Assets.Scripts.Game.MediatorControllers;

namespace Assets.Scripts.ViewController.Popups
{
	public class AdErrorController : DelayViewController<AdErrorView>
	{
		AdsTPInfos m_ErrorInformation;

		public AdErrorController(AdsTPInfos infos)
		{
			ViewID = "AdError";
			RouteLayerType = LorriTra.Core.Scripts.Router.Route.Over;
            m_ErrorInformation = infos;
        }

		public override System.Collections.IEnumerator PreOpenProcess( LorriTra.Core.Scripts.Utils.Errors.AsyncProcessReport preLoadReport )
		{
			Services.Get<AnalyticsTP>().EventShowScreen(AnalyticsTP.ScreenName.AdErrorPopup);
			
			return base.PreOpenProcess( preLoadReport );
		}

		public override void OnViewReady()
		{
			base.OnViewReady();
			// A null infos leaves the error text null rather than throwing.
			m_View.m_ErrorString = m_ErrorInformation?.Message;

			m_View.OnCloseClicked.AddListener(ClosePopup);
			// Retry only closes the popup; the ad is not relaunched from here.
			m_View.OnRetryAgainClicked.AddListener(ClosePopup);
			m_View.OnContactUsClicked.AddListener(ContactUs);
        }

		void ClosePopup()
		{
			Close(this);
        }
		
		void ContactUs()
		{
            Mediators.GetMC<ServicesMC>().ShareEmailCustomerSupport();
		}

		public override void Destroy()
		{
			m_View.OnCloseClicked.RemoveListener(ClosePopup);
			m_View.OnRetryAgainClicked.RemoveListener(ClosePopup);
			m_View.OnContactUsClicked.RemoveListener(ContactUs);
			
			base.Destroy();
		}
	}
}
