/*
 * Treats a list of components as indexed slots that can be recolored, given text, or replaced by
 * copies of another container's slots. Pairing by index lets a color array map onto slots in
 * order.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.Components
{
    public class UIRenderedContainer : MonoBehaviour
    {
        public List<Component> m_Components = new List<Component>();

        public void ApplyColor(Color[] colors)
        {
            // The loop stops at the shorter of the two lists. Example: with 3 slots and 2 colors,
            // slot 2 keeps its color.
            for (int i = 0; i < m_Components.Count && i < colors.Length; i++)
            {
                ApplyColor(colors[i], i);
            }
        }

        public void ApplyColor(Color color)
        {
            for (int i = 0; i < m_Components.Count; i++)
            {
                ApplyColor(color, i);
            }
        }

        public void ApplyColor(Color color, int index)
        {
            // An index out of range, a null slot or a slot without an Image is ignored.
            if (m_Components.Count <= index || m_Components[index] == null)
                return;
            if (m_Components[index].GetComponent<Image>())
            {
                m_Components[index].GetComponent<Image>().color = color;
            }
        }

        public void CopyContent(UIRenderedContainer content)
        {
            if (content == null)
            {
                Debug.LogError("UIRenderedContainer is null, impossible to copyContent");
                return;
            }
            // Destroy is deferred, so the old children remain until the frame ends. They are
            // already out of m_Components, so later calls through this container do not touch
            // them.
            for (int i = transform.childCount - 1; i >= 0; i--)
            {
                Destroy(transform.GetChild(i).gameObject);
            }
            m_Components.Clear();
            foreach (var c in content.m_Components)
            {
                // Instantiating a component clones its whole GameObject under this transform. The
                // clone's anchoredPosition is copied over so it keeps its layout spot in the new
                // parent.
                var inst = Instantiate(c, transform);
                m_Components.Add(inst);
                inst.GetComponent<RectTransform>().anchoredPosition = c.GetComponent<RectTransform>().anchoredPosition;
            }
        }

        public void SetText(string txt)
        {
            foreach (var c in m_Components)
            {
                // Every slot with a TextMeshProUGUI gets the same text; other slots are skipped.
                if ( c.GetComponent<TextMeshProUGUI>())
                {
                    c.GetComponent<TextMeshProUGUI>().text = txt;
                }
            }
        }
    }
}
