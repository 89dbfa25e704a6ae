/*
 * Exposes the error title and description as strings that read and write two inspector-assigned
 * Text components, both of which must be assigned before either property is used.
 */
using Assets.LorriTra.Core.Scripts.Router.View;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.LorriTra.Addons.Scripts.ViewControllers.ErrorDisplayer
{
    public class ErrorDisplayerView : MainView
    {
        [SerializeField] protected Text m_ErrorContent;
        [SerializeField] protected Text m_ErrorTitle;

        public string Title
        {
            get => m_ErrorTitle.text;

            set => m_ErrorTitle.text = value;
        }

        public string Description
        {
            get => m_ErrorContent.text;

            set => m_ErrorContent.text = value;
        }
    }
}
