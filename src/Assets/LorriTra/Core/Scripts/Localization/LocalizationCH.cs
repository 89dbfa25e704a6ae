/*
 * A configuration asset that owns one LanguageDataBase per available language. It loads local
 * translations from Resources assets and external translations from its config data. It serves
 * lookups through static methods that use the instance enabled most recently. OnEnable resets
 * state and creates empty per-language entries. BuildSubHandlers loads external keys and creates
 * the language metadata handlers. InitializeIdealTranslation then resolves a language key,
 * switches to it, and can preload the default language as a fallback. Most language arguments pass
 * through LanguageFilter first, so an unsupported language maps to the fallback named in the
 * settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.LorriTra.Addons.Scripts;
using Assets.LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric;
using Assets.LorriTra.Core.Scripts.Localization.sub;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Assets.LorriTra.Core.Scripts.Localization
{

    [CreateAssetMenu(fileName = "LocalizationCH", menuName = "Data/GameConfiguration/LocalizationCH")]
    public sealed class LocalizationCH : ModelCH<LocalizationCHData>
    {
        /// <summary>
        /// Static notification raised on every successful SwitchLanguage, together with the
        /// instance event OnLangueChanged.
        /// </summary>
        public static Action OnLanguageChanged;
        /// <summary>
        /// Keyed by filtered language. BuildLanguageObjects creates the entries, and the
        /// Load/UnLoad methods swap the sources inside them.
        /// </summary>
        public Dictionary<SystemLanguage, LanguageDataBase> m_Languages = new Dictionary<SystemLanguage, LanguageDataBase>();

        /// <summary>
        /// OnEnable resets this to Unknown, and only a successful SwitchLanguage changes it.
        /// </summary>
        public SystemLanguage SelectedLanguage { get; private set; } = SystemLanguage.English;


        public List<LanguageMetaDataSubCH> m_LanguagesMetaDataHandlers;
        [HideInInspector]
        public TranslateSettings m_LanguageSettings;

        /// <summary>
        /// Stays null until the first successful SwitchLanguage; HasLanguageInitialized tests for
        /// that.
        /// </summary>
        LanguageDataBase m_SelectedDataBase;
        /// <summary>
        /// Assigned in OnEnable; every static lookup goes through whichever instance was enabled
        /// last.
        /// </summary>
        static LocalizationCH m_Instance;

        static LocalizationCH Instance => m_Instance;
        public bool IsInitialized { get; private set; }
        public System.Action OnLocalizationInitialized;
        public event Action OnLangueChanged;

        // ----------------------------------------------------------------
        public override void BuildSubHandlers()
        {
            base.BuildSubHandlers();
            // This load is not filtered; it uses SelectedLanguage exactly as it is at call time.
            LoadLanguageExternal(SelectedLanguage);
            // Builds one metadata handler for each configured language entry, each with this
            // handler as its parent.
            m_LanguagesMetaDataHandlers = Data.m_AvailableLanguages.Select(data => new LanguageMetaDataSubCH(data, Context, this).BuildData<LanguageMetaDataSubCH>()).ToList();
        }

        public bool HasLanguageInitialized => m_SelectedDataBase != null;

        // ----------------------------------------------------------------
        public void InitializeIdealTranslation(string gameStateLanguageKey)
        {
            SwitchLanguage(GetLanguageHandler(gameStateLanguageKey));

            //We need to load the language used in case of fallback to not send a blank key
            if (m_LanguageSettings.m_UseDefaultLanguageWhenNoKey)
            {
                LoadLanguage(m_LanguageSettings.m_DefaultLanguage);
            }

            // Invoked without a null check, so at least one subscriber must be attached before
            // this call; with none, Invoke throws NullReferenceException.
            OnLocalizationInitialized.Invoke();
        }

        // ----------------------------------------------------------------
        public void BuildLanguageObjects()
        {
            // The dictionary is rebuilt from scratch, so any previously loaded sources are
            // dropped. A language listed more than once in m_LangAvailable gets a single entry.
            m_Languages = new Dictionary<SystemLanguage, LanguageDataBase>();

            for (int i = 0; i < m_LanguageSettings.m_LangAvailable.Count; i++)
            {
                if (!m_Languages.ContainsKey(m_LanguageSettings.m_LangAvailable[i]))
                {
                    m_Languages.Add(m_LanguageSettings.m_LangAvailable[i], new LanguageDataBase(m_LanguageSettings.m_LangAvailable[i]));
                }
            }

            // SwitchLanguage refuses to run until this flag is set.
            IsInitialized = true;
        }

        // ----------------------------------------------------------------
        public void SwitchLanguage(LanguageMetaDataSubCH languageHandler, bool unloadOther = false)
        {
            SwitchLanguage(languageHandler.LanguageIndex, unloadOther);
        }

        public void SwitchLanguage(SystemLanguage language, bool unloadOther = false)
        {
            if (!IsInitialized)
            {
                Debug.LogError($"Translation manager not initialized");
                return;
            }

            // If the fallback language is not in m_LangAvailable, the check below rejects it.
            language = LanguageFilter(language);

            if (!m_Languages.ContainsKey(language))
            {
                Debug.Log($"You are trying to initialize {language} but its not given as available in the following list, maybe it's a fallback Language error ?");
                return;
            }

            // we want security about not loading the same language each times
            if (language == SelectedLanguage && HasLanguageInitialized)
            {
                Debug.Log($"Already set :{language}");
                return;
            }

            // The previous language is unloaded before the new one loads. The unload methods still
            // keep the default language when default-language fallback is on.
            if (unloadOther && HasLanguageInitialized)
            {
                UnLoadLanguage(SelectedLanguage);
            }

            // The language loads before SelectedLanguage and m_SelectedDataBase change, so lookups
            // never see a selected entry whose sources have not loaded yet.
            LoadLanguage(language);
            SelectedLanguage = language;
            m_SelectedDataBase = m_Languages[language];

            // Logs only in the editor or in debug builds, and prints the local source object of
            // the new selection.
            if (Application.isEditor || Debug.isDebugBuild)
            {
                Debug.Log("<color=blue>[I18N]</color> Current selected language: " + m_SelectedDataBase.m_Local);
            }

            OnLanguageChanged?.Invoke();
            OnLangueChanged?.Invoke();
        }

        // ----------------------------------------------------------------
        public void LoadLanguage(SystemLanguage language)
        {
            // The language is filtered once here. LoadLanguageLocal filters it again, and
            // LoadLanguageExternal receives it already filtered.
            language = LanguageFilter(language);
            LoadLanguageLocal(language);
            LoadLanguageExternal(language);
        }

        // ----------------------------------------------------------------
        public void UnLoadLanguage(SystemLanguage language)
        {
            language = LanguageFilter(language);
            UnLoadLanguageLocal(language);
            UnLoadLanguageExternal(language);
        }

        // ----------------------------------------------------------------
        public static string GetTranslation(string key)
        {
            // Returns an empty string before any language is selected. It requires OnEnable to
            // have set Instance.
            if (!Instance.HasLanguageInitialized) return "";
            string query = Instance.m_SelectedDataBase.GetKey(key);

            // Falls back to the default language only when fallback is enabled and the default has
            // an entry. That entry holds text only if it was loaded, for example by
            // InitializeIdealTranslation.
            if (Instance.m_LanguageSettings.m_UseDefaultLanguageWhenNoKey && query == "NotDefined" && Instance.m_Languages.ContainsKey(Instance.m_LanguageSettings.m_DefaultLanguage))
            {
                query = Instance.m_Languages[Instance.m_LanguageSettings.m_DefaultLanguage].GetKey(key);
            }

            // An unknown key comes back as the key itself. For example,
            // GetTranslation("menu.play") with no entry in either language returns "menu.play".
            return query != "NotDefined" ? query : key;
        }

        public static bool HasKey(string key)
        {
            if (!Instance.HasLanguageInitialized) return false;
            // Checks only the selected language and never the default-language fallback.
            return Instance.m_SelectedDataBase.HasKey(key);
        }

        // ----------------------------------------------------------------
        public void LoadLanguageLocal(SystemLanguage language)
        {
            language = LanguageFilter(language);
            // Concatenating the enum gives its name, so French loads the asset at
            // LocalizationLocalAssetsPath + "French".
            LocalLanguageDataBase query = Resources.Load<LocalLanguageDataBase>(GenericGlobals.LocalizationLocalAssetsPath + language);

            // When no asset is found, the current local source stays in place; at first that is
            // the empty one.
            if (query != null)
            {
                m_Languages[language].m_Local = query;
            }
        }

        public void LoadLanguageExternal(SystemLanguage language)
        {
            // No filtering happens here. LoadLanguage filters before calling, and BuildSubHandlers
            // passes SelectedLanguage directly.
            var query = Data.GetKeys(language);

            // An empty key list keeps the current external source instead of replacing it.
            if (query.Count > 0)
            {
                // Assigning Keys runs MapKeys, which builds the lookup index.
                m_Languages[language].m_External = new ExternalLanguageDataBase() { Keys = query };
            }
        }

        public void UnLoadLanguageLocal(SystemLanguage language)
        {
            language = LanguageFilter(language);
            // While fallback is enabled, the default language stays loaded so GetTranslation can
            // still fall back to it.
            if (language == m_LanguageSettings.m_DefaultLanguage && m_LanguageSettings.m_UseDefaultLanguageWhenNoKey)
            {
                return;
            }

            // Skips the asset unload when nothing is loaded.
            if (m_Languages[language].m_Local is EmptyLanguageDataBase)
            {
                return;
            }

            m_Languages[language].m_Local = new EmptyLanguageDataBase();
            // Dropping the reference lets UnloadUnusedAssets free the loaded asset once nothing
            // else references it.
            Resources.UnloadUnusedAssets();
        }

        public void UnLoadLanguageExternal(SystemLanguage language)
        {
            language = LanguageFilter(language);
            if (language == m_LanguageSettings.m_DefaultLanguage && m_LanguageSettings.m_UseDefaultLanguageWhenNoKey)
            {
                return;
            }
            // Unlike the local unload, this replaces the source even when it is already empty.
            m_Languages[language].m_External = new EmptyLanguageDataBase();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // The order matters: the flag is cleared, the static instance is claimed, the
            // selection is reset, and then BuildLanguageObjects sets IsInitialized back to true.
            IsInitialized = false;
            m_Instance = this;
            SelectedLanguage = SystemLanguage.Unknown;
            BuildLanguageObjects();
        }

        /// <summary>
        /// Returns the language unchanged when the settings support it, otherwise the fallback that
        /// the settings choose for it.
        /// </summary>
        SystemLanguage LanguageFilter(SystemLanguage language)
        {
            if (m_LanguageSettings.IsLanguageExist(language))
                return language;
            return m_LanguageSettings.GetFallbackLanguage(language);
        }

        public LanguageMetaDataSubCH GetLanguageHandler(string languageKey)
        {
            // The key match is exact and case-sensitive. A missing match, or a match for Unknown,
            // falls back to the device language, then to that language after filtering, and null
            // is possible if neither matches.
            LanguageMetaDataSubCH meta = m_LanguagesMetaDataHandlers.Find(l => l.Key.Equals(languageKey));
            if (meta == null || meta.LanguageIndex == SystemLanguage.Unknown)
            {
                meta = GetLanguageHandler(Application.systemLanguage);
            }

            if (meta == null)
            {
                meta = GetLanguageHandler(LanguageFilter(Application.systemLanguage));
            }

            return meta;
        }

        public List<LanguageMetaDataSubCH> GetAvailableLanguagesHandlers()
        {
            // Only handlers marked Available are returned, in their original order.
            return m_LanguagesMetaDataHandlers.Where(l => l.Available).ToList();
        }

        public LanguageMetaDataSubCH GetLanguageHandler(SystemLanguage language)
        {
            // Returns the first handler for the language, or null when there is none.
            return m_LanguagesMetaDataHandlers.Find(l => l.LanguageIndex == language);
        }
    }
}
