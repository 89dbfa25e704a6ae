/*
 * Plays the sound named by the string through the shared SoundManagerView instance; it lives on an
 * Animator's object so that name-based calls such as animation events can reach it.
 */
using Assets.LorriTra.Core.Scripts.Sounds;
using UnityEngine;

namespace Assets.Scripts.Game.Components
{
    [RequireComponent(typeof(Animator))]
    public class PlaySFXAnimation : MonoBehaviour
    {
        private void PlaySfx(string s)
        {
            SoundManagerView.m_Instance.PlaySfx(s);
		}
	}
}
