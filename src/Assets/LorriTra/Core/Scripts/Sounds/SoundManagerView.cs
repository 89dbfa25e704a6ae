using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.LorriTra.Core.Scripts.AssetManagement;
using Assets.LorriTra.Core.Scripts.Router.View;
using Assets.LorriTra.Core.Scripts.Router.View.Mediator;
using Assets.Scripts.Game.Data.Sounds;
using UnityEngine;
using Random = UnityEngine.Random;
#if UNITY_EDITOR
using UnityEditor;
#endif

namespace Assets.LorriTra.Core.Scripts.Sounds
{
    public class SoundManagerView : MainView
    {
        public static SoundManagerView m_Instance;
    
        [Header("Number of Sfx played in same time, excluding musics (loops)")]
        [SerializeField] private int m_NbSfxPlayedInSameTime;
        public struct SfxData
        {
            public List<AudioSource> m_PlayingAudioSources;
            public List<Coroutine> m_CoroutineSfx;

            public SfxData(char nothing)
            {
                m_PlayingAudioSources = new List<AudioSource>();
                m_CoroutineSfx = new List<Coroutine>();
            }
            
        }

        private Dictionary<string, SfxData> m_AllSfxPlaying;
        
        private Dictionary<string, List<ConfigSimpleSfx>> m_KeyToConfig = new Dictionary<string, List<ConfigSimpleSfx>>();
        private Dictionary<Type, Action<ConfigSimpleSfx,string,string>> m_ConfigToMethod = 
            new Dictionary<Type, Action<ConfigSimpleSfx,string,string>>();
        [SerializeField] private KeySounds m_Keys;
        private static SoundManagerView Instance
        {
            get
            {
#if UNITY_EDITOR
                if (null == m_Instance) m_Instance = AssetDatabase.LoadAssetAtPath<SoundManagerView>("");
#endif
                return m_Instance;
            }
        }
        
        public void OnEnable()
        {
            m_Instance = this;
        }

        [Header("Setting for all SFX")] 
        public ConfigSfx m_ConfigSfx;
        protected override void Awake()
        {
            base.Awake();

            if (m_ConfigSfx)
            {
                m_AllSfxPlaying = new Dictionary<string, SfxData>();
                foreach (var cooldownConfig in m_ConfigSfx.m_ConfigCoolDownSfx)
                {
                    if (!m_KeyToConfig.ContainsKey(cooldownConfig.m_IDTypeSfx))
                    {
                        m_KeyToConfig.Add(cooldownConfig.m_IDTypeSfx, new List<ConfigSimpleSfx>());
                    }
                    m_KeyToConfig[cooldownConfig.m_IDTypeSfx].Add(cooldownConfig);
                }
        
                foreach (var frenzyConfig in m_ConfigSfx.m_ConfigFrenzy)
                {
                    if (!m_KeyToConfig.ContainsKey(frenzyConfig.m_IDTypeSfx))
                    {
                        m_KeyToConfig.Add(frenzyConfig.m_IDTypeSfx, new List<ConfigSimpleSfx>());
                    }
                    m_KeyToConfig[frenzyConfig.m_IDTypeSfx].Add(frenzyConfig);
                }
        
                foreach (var sfx in m_ConfigSfx.m_ConfigSimpleSfx)
                {
                    if (!m_KeyToConfig.ContainsKey(sfx.m_IDTypeSfx))
                    {
                        m_KeyToConfig.Add(sfx.m_IDTypeSfx, new List<ConfigSimpleSfx>());
                    }
                    m_KeyToConfig[sfx.m_IDTypeSfx].Add(sfx);
                }
        
                foreach (var sfxType in m_ConfigSfx.m_ConfigLoopSfx)
                {
                    if (!m_KeyToConfig.ContainsKey(sfxType.m_IDTypeSfx))
                    {
                        m_KeyToConfig.Add(sfxType.m_IDTypeSfx, new List<ConfigSimpleSfx>());
                    }
                    m_KeyToConfig[sfxType.m_IDTypeSfx].Add(sfxType);
                }
            }

            m_ConfigToMethod.Add(typeof(ConfigFrenzy), PlayFrenzySFX);
            m_ConfigToMethod.Add(typeof(ConfigLoopSfx), PlayLoopSFX);
            m_ConfigToMethod.Add(typeof(ConfigCoolDownSfx), PlayCooldownSFX);
            m_ConfigToMethod.Add(typeof(ConfigSimpleSfx), PlaySimpleSFX);
        }

        public void PlaySfx(string sfxID)
        {
            if (!m_KeyToConfig.ContainsKey(sfxID))
                return;
            
            List<ConfigSimpleSfx> sfxList = m_KeyToConfig[sfxID];
            if(null == sfxList)
            {
                Debug.LogError($"The Key asset '{sfxID}' doesn't exist");
                return;
            }
            sfxList.ForEach(sfx =>
            {
                if (sfx.m_SFXIDDictionary.Count == 0)
                {
                    Debug.LogError(sfx.m_IDTypeSfx + " is empty");
                    return;
                }

                m_ConfigToMethod[sfx.GetType()]?.Invoke(sfx, sfx.m_SFXIDDictionary[new System.Random().Next(0, sfx.m_SFXIDDictionary.Count)], sfxID);
            });
        }

        private void PlayCooldownSFX(ConfigSimpleSfx config, string assetID, string keyID)
        {
            PlaySimpleSFX(config, assetID, keyID);
            var configCast = config as ConfigCoolDownSfx;
            if (configCast is { m_MaxCoolDown: > 0 } && !m_SfxCooldowns.Contains(configCast.m_PersonnalIDConfig))
            {
                m_SfxCooldowns.Add(configCast.m_PersonnalIDConfig);
                StartCoroutine(CooldownSfx(configCast.m_PersonnalIDConfig, UnityEngine.Random.Range(configCast.m_MinCoolDown, configCast.m_MaxCoolDown)));
            }
        }
        private void PlayFrenzySFX(ConfigSimpleSfx config, string assetID, string keyID)
        {
            if (config is ConfigFrenzy configFrenzy)
            {
                if(configFrenzy.m_TimeBeforeAppearing > 0)
                {
                    if (!m_SfxCooldowns.Contains(configFrenzy.m_PersonnalIDConfig))
                        StartCoroutine(WaitTimeToPlay(configFrenzy.m_PersonnalIDConfig, assetID, configFrenzy.m_Volume, configFrenzy.m_TimeBeforeAppearing, configFrenzy.m_MaxPitch, configFrenzy.m_MinPitch));
                }
                else
                    PlaySimpleSFX(config, assetID, keyID);

                if (configFrenzy.m_MaxCoolDown > 0 && !m_SfxCooldowns.Contains(configFrenzy.m_PersonnalIDConfig) && config.m_Volume > 0)
                {
                    m_SfxCooldowns.Add(configFrenzy.m_PersonnalIDConfig);
                    StartCoroutine(CooldownSfx(configFrenzy.m_PersonnalIDConfig, 
                        UnityEngine.Random.Range(configFrenzy.m_MinCoolDown,configFrenzy.m_MaxCoolDown)));
                }
            }
        }
    
        private void PlayLoopSFX(ConfigSimpleSfx config, string assetID, string keyID)
        {
            if (config is ConfigLoopSfx configLoop)
            {
                PlayLoop(configLoop, assetID, keyID);
            }
        }

        private void PlaySimpleSFX(ConfigSimpleSfx config, string assetID, string keyID)
        {
            if(config.m_Volume <= 0)
                return;
            if (!m_SfxCooldowns.Contains(config.m_PersonnalIDConfig))
            {
                Play(keyID, assetID, config.m_Volume, UnityEngine.Random.Range(config.m_MinPitch,config.m_MaxPitch));
            }
                    
        }
    
        private void PlaySimpleSFX(float volume, string assetID, string keyID, float minPitch = 1, float maxPitch = 1)
        {
            if(volume <= 0)
                return;
            if (!m_SfxCooldowns.Contains(keyID))
            {
                Play(keyID, assetID, volume, UnityEngine.Random.Range(minPitch,maxPitch));
            }
                    
        }
    
        private void Play(string keyID, string assetID,float volume, float pitch)
        {
            var scr = GetSFXInstance(assetID);
            scr.volume = volume;
            scr.pitch = pitch;

            if (!m_AllSfxPlaying.ContainsKey(keyID))
                m_AllSfxPlaying.Add(keyID, new SfxData('c'));

            var audioSourcesPlaying = m_AllSfxPlaying[keyID];
            if (audioSourcesPlaying.m_PlayingAudioSources.Count >= m_NbSfxPlayedInSameTime)
                RemoveSfx(audioSourcesPlaying, audioSourcesPlaying.m_PlayingAudioSources.ElementAt(0));

            audioSourcesPlaying.m_PlayingAudioSources.Add(scr);
            audioSourcesPlaying.m_CoroutineSfx.Add(StartCoroutine(DeleteSFX(scr, audioSourcesPlaying)));

            scr.Play();
        
        }

        private void RemoveSfx(SfxData data, AudioSource sfx)
        {
            var index = data.m_PlayingAudioSources.IndexOf(sfx); 
            sfx.Stop();
            StopCoroutine(data.m_CoroutineSfx[index]);
            data.m_PlayingAudioSources.RemoveAt(index);
            data.m_CoroutineSfx.RemoveAt(index);
            Destroy(sfx.gameObject);
        }
    
        private void PlayLoop(ConfigLoopSfx config, string assetID, string keyID)
        {
            if (IsAlreadyLooping(keyID))
            {
                StartCoroutine(FadeMusic(m_SfxLooping[config], config, config.m_CurveFadeIn));
                return;
            }
            var scr = GetSFXInstance(assetID);
            scr.volume = config.m_Volume;
            scr.loop = config.m_IsLooping;
            scr.Play();
            if (config.m_IsLooping)
            {
                m_SfxLooping.Add(config,scr);
                StartCoroutine(FadeMusic(scr, config, config.m_CurveFadeIn));
            }
            else
            {
                StartCoroutine(DeleteLoop(scr));
            }
        }

        public override void AssignContext(AssetManager assetManagment, GlobalMediatorView globalMediator)
        {
            m_SfxCooldowns = new List<string>();
            m_SfxLooping = new Dictionary<ConfigLoopSfx, AudioSource>();
            base.AssignContext(assetManagment, globalMediator);
            GlobalMediator.SoundManagerView = this;

        }

        private IEnumerator DeleteSFX(AudioSource src, SfxData data)
        {
            yield return new WaitForSeconds(src.clip.length);
            RemoveSfx(data, src);
            Destroy(src.gameObject);
        }
    
        private IEnumerator DeleteLoop(AudioSource src)
        {
            yield return new WaitForSeconds(src.clip.length);
            Destroy(src.gameObject);
        }

        private List<string> m_SfxCooldowns;
        private IEnumerator CooldownSfx(string assetID, float cooldown)
        {
            yield return new WaitForSeconds(cooldown);
            m_SfxCooldowns.Remove(assetID);
        }

        private IEnumerator WaitTimeToPlay(string keyID, string assetID, float volume, float seconds, float maxPitch = 1f, float minPitch = 1f)
        {
            yield return new WaitForSeconds(seconds);
            if (volume > 0)
                Play(keyID, assetID, volume, UnityEngine.Random.Range(minPitch, maxPitch));
        }

        public Coroutine StartCountDown(float timeTotal)
        {
            return StartCoroutine(CountDown(timeTotal));
        }
        
        public void StopCorout(Coroutine c)
        {
            StopCoroutine(c);
        }
        
        private IEnumerator CountDown(float timeTotal)
        {
            string assetIDTic = "";
            string assetIDBeep = "";

            ConfigFrenzy configTic =null;
            ConfigFrenzy configBeep =null;
            
            
            m_ConfigSfx.m_ConfigFrenzy.ForEach(frenzy =>
            {
                if (frenzy.m_IDTypeSfx == KeySounds.CountDown_Tic)
                {
                    assetIDTic = frenzy.m_SFXIDDictionary[0]; configTic = frenzy;
                }
                else if (frenzy.m_IDTypeSfx == KeySounds.CountDown_Beep)
                {
                    assetIDBeep = frenzy.m_SFXIDDictionary[0]; configBeep = frenzy;
                }
            });

            if(configBeep.m_Volume == 0)
                yield break;

            float timeToStartTic = configTic != null ? timeTotal - (timeTotal - configTic.m_TimeRemainingFrenzy) : 0;
            float timeToStartBeep = configBeep != null ? timeTotal - (timeTotal - configBeep.m_TimeRemainingFrenzy) : 0;
            
            yield return new WaitForSeconds(timeTotal - timeToStartTic);

            var scrTic = GetSFXInstance(assetIDTic);
            scrTic.Play();

            float time = 0;
            while (timeToStartTic - timeToStartBeep > time)
            {
                yield return new WaitForSeconds(1);
                scrTic.Play();
                time += 1;
            }
            
            Destroy(scrTic.gameObject);

            var scrBeep = GetSFXInstance(assetIDBeep);
            scrBeep.Play();
            time = 0;
            while (time < timeToStartBeep)
            {
                yield return new WaitForSeconds(1);
                scrBeep.Play();
                time += 1;
            }
            
            Destroy(scrBeep.gameObject);
        }
        
        private Dictionary<ConfigLoopSfx, AudioSource> m_SfxLooping;

        public bool IsAlreadyLooping(string id)
        {
            foreach (var looper in m_ConfigSfx.m_ConfigLoopSfx)
            {
                if (looper.m_IDTypeSfx == id)
                {
                    return m_SfxLooping.ContainsKey(looper);
                }
            }

            return false;
        }

        public void StopAllLooping(bool immediate)
        {
            foreach (var key in m_SfxLooping.Keys.ToList())
            {
                StartCoroutine(FadeMusic(m_SfxLooping[key],
                    key, key.m_CurveFadeOut, immediate, true));
            }
        }

        public void StopLooping(string idSfx, bool immediate = false)
        {

            m_KeyToConfig[idSfx].ForEach(config =>
            {
                if(config is ConfigLoopSfx configLoop && m_SfxLooping.ContainsKey(configLoop))
                    StartCoroutine(FadeMusic(m_SfxLooping[configLoop], configLoop, configLoop.m_CurveFadeOut, immediate, true));

            });
        }

        private IEnumerator FadeMusic(AudioSource audioSource, ConfigLoopSfx config, AnimationCurve curveFade, bool immediate = false, bool doStop = false)
        {
            float elapsedT = 0;
            float durationCurve = config.m_Duration;
            if (!immediate)
            {
                while (elapsedT <  curveFade.keys[curveFade.length-1].time * durationCurve)
                {
                    if (curveFade.Evaluate(elapsedT / durationCurve) < config.m_Volume)
                    {
                        audioSource.volume = curveFade.Evaluate(elapsedT / durationCurve);
                    }
                    else
                    {
                        audioSource.volume = config.m_Volume;
                    }

                    elapsedT += Time.deltaTime;
                    yield return new WaitForSeconds(Time.deltaTime);
                }
            }
            else
            {
                audioSource.volume = curveFade.Evaluate(curveFade.keys[curveFade.length-1].time);
            }

            if (doStop)
            {
                Destroy(audioSource.gameObject);
                if(m_SfxLooping.ContainsKey(config))
                    m_SfxLooping.Remove(config);
            }
        
            yield return null;

        }
    
        private AudioSource GetSFXInstance(string assetID)
        {
            return Instantiate(AssetBank.GetAsset<GameObject>(assetID, false), transform).GetComponent<AudioSource>();
        }
        public void ChangeLoopVolume(float newVolume)
        {
            m_ConfigSfx.m_ConfigLoopSfx.ForEach(sfx =>
            {
                CheckVolumeSfx(sfx, newVolume);
            });

            if (m_SfxLooping.Count > 0)
            {
                foreach(var audioSource in m_SfxLooping)
                    audioSource.Value.volume = newVolume;
            }
        }
        public void ChangeSFXVolume(float newVolume)
        {
            m_ConfigSfx.m_ConfigCoolDownSfx.ForEach(sfx =>
            {
               CheckVolumeSfx(sfx, newVolume);
            });
            m_ConfigSfx.m_ConfigFrenzy.ForEach(sfx =>
            {
                CheckVolumeSfx(sfx, newVolume);
            });
            m_ConfigSfx.m_ConfigSimpleSfx.ForEach(sfx =>
            {
                CheckVolumeSfx(sfx, newVolume);
            });
        }

        private void CheckVolumeSfx(ConfigSimpleSfx sfx, float newVolume)
        {
            sfx.m_Volume = newVolume > sfx.m_MaxVolume ? sfx.m_MaxVolume : newVolume;
        }

    }
}
