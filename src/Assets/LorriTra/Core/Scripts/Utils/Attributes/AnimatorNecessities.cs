/*
 * Attribute, repeatable on one field, recording an Animator parameter or state that the field's
 * animator is declared to need, plus a flag marking it optional.
 */
using Assets.LorriTra.Core.Scripts.Localization;
using System;
using UnityEngine;

namespace Assets.LorriTra.Core.Scripts.Utils.Attributes
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class AnimatorNecessities : Attribute
    {
        public string name;
        public bool optional;
        public AnimatorControllerParameterType type;
        public bool m_AnimState;

        /// <summary>
        /// For a parameter: the name may be any object and is stored through ToString, so an enum
        /// member becomes its member name.
        /// </summary>
        public AnimatorNecessities(object name, AnimatorControllerParameterType type, bool optional = false)
        {
            this.name = name.ToString();
            this.type = type;
            this.optional = optional;
        }

        /// <summary>
        /// For a state rather than a parameter: sets m_AnimState and leaves type at its default.
        /// </summary>
        public AnimatorNecessities(object name, bool optional = false)
        {
            this.name = name.ToString();
            this.m_AnimState = true;
            this.optional = optional;
        }
    }
}
