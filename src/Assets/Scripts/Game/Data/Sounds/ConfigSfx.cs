/*
 * A ScriptableObject asset, created from the Sounds menu, that holds four serialized lists of
 * sound-effect settings. Each simple entry maps a type ID and its own config ID to one or more
 * dictionary SFX IDs, and adds volume and pitch bounds.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Game.Data.Sounds
{
	[System.Serializable]
	[CreateAssetMenu(fileName = "ConfigSfx", menuName = "Sounds/ConfigSfx")]
	public class ConfigSfx : ScriptableObject
	{
		public List<ConfigSimpleSfx>	m_ConfigSimpleSfx;
		public List<ConfigCoolDownSfx>	m_ConfigCoolDownSfx;
		public List<ConfigFrenzy>		m_ConfigFrenzy;
		public List<ConfigLoopSfx>		m_ConfigLoopSfx;
	}

	[System.Serializable]
	public class ConfigSimpleSfx
	{
		[Header("SFX ID based on Sfx Type in KeySounds file")]
		public string m_IDTypeSfx;

		[Header("ID Personnal of this config, has to be unique")]
		public string m_PersonnalIDConfig;

		[Header("The ID(s) of the SFX in the SFX Dictionary file")]
		public List<string> m_SFXIDDictionary;

		[Header("Current volume of the SFX")]
		public float m_Volume = 1f;

		/// <summary>
		/// Only the maximum is clamped to 0..1 in the inspector. m_Volume has no range attribute.
		/// </summary>
		[Header("Maximum Volume of the SFX")]
		[Range(0, 1)]
		public float m_MaxVolume = 1f;

		[Header("Maximum pitch of the SFX")]
		public float m_MaxPitch = 1f;

		/// <summary>
		/// Both pitch bounds default to 1, so an untouched entry has a single pitch.
		/// </summary>
		[Header("Minimum pitch of the SFX")]
		public float m_MinPitch = 1f;
	}

}
