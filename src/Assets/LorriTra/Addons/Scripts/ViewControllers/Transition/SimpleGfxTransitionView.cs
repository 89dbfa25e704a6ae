/*
 * Adds animator cues around the base transition. Display fires "show" and sets "loading" from
 * m_WaitForEnd, and CallEnd clears "loading". Both skip a missing animator and then defer to the
 * base.
 */
using Assets.LorriTra.Core.Scripts.Router.View.Transition;

namespace Assets.LorriTra.Addons.Scripts.ViewControllers.Transition
{
    public class SimpleGfxTransitionView : TransitionView
    {
        public override void Display(bool instant = false)
        {
            if (m_Animator) {
                m_Animator.SetTrigger("show");
                m_Animator.SetBool("loading", m_WaitForEnd);
            }

            base.Display(instant);
        }

        public override void CallEnd() {
            if (m_Animator) {
                m_Animator.SetBool("loading", false);
            }

            base.CallEnd();
        }
    }
}
