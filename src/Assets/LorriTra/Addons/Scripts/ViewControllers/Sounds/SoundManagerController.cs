/*
 * Connects saved user audio settings and the ad service to the sound view. OnViewReady subscribes
 * to the four volume and on/off events and the ad event, then pushes the current volumes. Destroy
 * removes those same five handlers. Every volume reaches the view through the two Apply methods,
 * which send 0 while the matching music or SFX flag is off.
 */
using Assets.LorriTra.Addons.Scripts.Services.Ads;
using Assets.LorriTra.Core.Scripts.Router;
using Assets.LorriTra.Core.Scripts.Router.Controller;
using Assets.LorriTra.Core.Scripts.Sounds;
using Assets.Scripts.Game.Data.GameSaves;
using UnityEngine;

namespace Assets.LorriTra.Addons.Scripts.ViewControllers.Sounds
{
    [Assets.LorriTra.Core.Scripts.Router.RouterBase.DontCloseOnSceneChange]
    public class SoundManagerController : InstantViewController<SoundManagerView>
    {
        private LocalUserGSH m_UserData;
        
        public SoundManagerController()
        {
            RouteLayerType = Route.Background;
            ViewID = "SoundManager";
        }

        public override void OnViewReady()
        {
            // Destroy dereferences m_UserData, so it expects OnViewReady to have run first.
            m_UserData = GameSave.GetGSH<LocalUserGSH>();
            
            m_UserData.OnMusicVolumeChange += ApplyMusicVolume;
            m_UserData.OnSFXVolumeChange += ApplySFXVolume;
            m_UserData.OnMusicVolumeStateChange += EnableMusic;
            m_UserData.OnSFXVolumeStateChange += EnableSFX;
            Services.Get<AdsTP>().OnAdIsPlayed += ToggleSFX;

            // Pushes the saved volumes now, so the view matches the settings before any change
            // event fires.
            ApplyMusicVolume(m_UserData.MusicVolume);
            ApplySFXVolume(m_UserData.SFXVolume);
            
            base.OnViewReady();
        }

        private void ApplyMusicVolume(float newVolume)
        {
            m_View.ChangeLoopVolume(m_UserData.HasMusic ? newVolume : 0);
        }
        
        private void ApplySFXVolume(float newVolume)
        {
            m_View.ChangeSFXVolume(m_UserData.HasSFX ? newVolume : 0);
        }
        
        /// <summary>
        /// The flag argument is ignored: ApplyMusicVolume re-reads HasMusic, so toggling off sends
        /// 0 and toggling on restores MusicVolume.
        /// </summary>
        private void EnableMusic(bool value)
        {
            ApplyMusicVolume(m_UserData.MusicVolume);
        }
        
        private void EnableSFX(bool value)
        {
            ApplySFXVolume(m_UserData.SFXVolume);
        }

        /// <summary>
        /// With true, both music and SFX are muted. With false, the saved volumes come back, still
        /// forced to 0 if their flag is off.
        /// </summary>
        private void ToggleSFX(bool disableSfx)
        {
            Debug.Log("ToggleSFX: " + disableSfx);
            
            if (disableSfx)
            {
                ApplyMusicVolume(0);
                ApplySFXVolume(0);
            }
            else
            {
                ApplyMusicVolume(m_UserData.MusicVolume);
                ApplySFXVolume(m_UserData.SFXVolume);
            }
        }
        
        public override void Destroy()
        {
            m_UserData.OnMusicVolumeChange -= ApplyMusicVolume;
            m_UserData.OnSFXVolumeChange -= ApplySFXVolume;
            m_UserData.OnMusicVolumeStateChange -= EnableMusic;
            m_UserData.OnSFXVolumeStateChange -= EnableSFX;
            Services.Get<AdsTP>().OnAdIsPlayed -= ToggleSFX;
            
            base.Destroy();
        }
    }
}
