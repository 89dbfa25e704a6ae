/*
 * Wraps the frenzy chest. SetState fires its animator triggers, and Initialize gives the object
 * its own Canvas with override sorting so it draws on the chosen sorting layer.
 */
using Assets.LorriTra.Core.Scripts.Router.View.SubViewBehaviour;
using Assets.LorriTra.Core.Scripts.Utils.Attributes;
using UnityEngine;


namespace Assets.Scripts.Game.ViewController.FrenzyMode.sub
{
    public class FrenzyChestSubView : SubView
    {
        public ParticleSystemForceField m_ParticleForceSystem;
        public SphereCollider m_Collider;

        [HideInInspector]
        public Canvas m_Canvas;

        [AnimatorNecessities(FrenzyChestAnimationState.Start, AnimatorControllerParameterType.Trigger, false)]
        [AnimatorNecessities(FrenzyChestAnimationState.Idle, AnimatorControllerParameterType.Trigger, false)]
        [AnimatorNecessities(FrenzyChestAnimationState.Collect, AnimatorControllerParameterType.Trigger, false)]
        [AnimatorNecessities(FrenzyChestAnimationState.FirstStepEnd, AnimatorControllerParameterType.Trigger, false)]
        [AnimatorNecessities(FrenzyChestAnimationState.SecondStepEnd, AnimatorControllerParameterType.Trigger, false)]
        [SerializeField] private Animator m_Animator;

        /// <summary>
        /// The trigger name is the enum member's name, so the Animator's trigger parameters must
        /// match the names listed above.
        /// </summary>
        public void SetState(FrenzyChestAnimationState state)
        {
            m_Animator.SetTrigger(state.ToString());
        }

        /// <summary>
        /// sortingLayer is an index into SortingLayer.layers, not a layer ID, and an index outside
        /// that array throws.
        /// </summary>
        public void Initialize(int sortingLayer)
        {
            m_Canvas = gameObject.AddComponent<Canvas>();
            m_Canvas.overrideSorting = true;
            m_Canvas.sortingLayerID = SortingLayer.layers[sortingLayer].id;
        }
    }
}
