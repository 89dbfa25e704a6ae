/*
 * Maps a press or drag on this UI rectangle to a colour at full saturation, stores it, and tells
 * listeners only when the new colour differs from the stored one.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Game.Components
{
    /// <summary>
    /// A colour area: touching it picks the hue (horizontal) and brightness (vertical) under the finger.
    /// Only a pick raises OnColorChanged; the code setting SelectedColor doesn't.
    /// </summary>
    public class ColorPicker : MonoBehaviour, IPointerDownHandler, IDragHandler
    {
        public Camera m_Camera;

        public event Action OnColorChanged;

        private Color m_SelectedColor = Color.white;

        public Color SelectedColor
        {
            get => m_SelectedColor;
            set => m_SelectedColor = value;
        }

        public void OnPointerDown(PointerEventData eventData) => PickAt(eventData.position);

        public void OnDrag(PointerEventData eventData) => PickAt(eventData.position);

        private void PickAt(Vector2 screenPosition)
        {
            RectTransform area = (RectTransform)transform;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(area, screenPosition, m_Camera, out Vector2 local);
            Rect rect = area.rect;
            // Fraction across the rect: width 200, xMin -100 and local.x 50 give 150/200 = 0.75; a
            // drag past an edge clamps to 0 or 1.
            float hue = Mathf.Clamp01((local.x - rect.xMin) / rect.width);
            float brightness = Mathf.Clamp01((local.y - rect.yMin) / rect.height);
            Color picked = Color.HSVToRGB(hue, 1f, brightness);
            // Unity compares colours approximately, and every hue at brightness 0 is black, so
            // drags that land on such a colour raise no event.
            if (m_SelectedColor == picked) return;
            m_SelectedColor = picked;
            OnColorChanged?.Invoke();
        }
    }
}
