using UnityEngine;
using UnityEngine.UI;

namespace LorriTra
{
	/// <summary>
	/// Holds only inspector values for snapping; the getters below just return them.
	/// </summary>
	public class SnapScrollViewSettings : MonoBehaviour
	{
#pragma warning disable 0649

		//El problema que tengo yo cuando abro el popup es que veo en todos 2 coordenadas como (0,0) para todas las plantillas, por lo que necesito el RectTransform para comparar el punto de snap a llegar
		[SerializeField]
		RectTransform m_SnapPosition = null;
		
		[SerializeField]
		RectTransform m_FirstItemTarget = null;
		
		//Saber que tipo de caculos hacer según si la dirección es Horizontal( X ) - Vertical( Z )
		[SerializeField]
		bool m_ScrollingIsHorizontal = true;
		
		//Velocidad con las que lerp el snap del scroll
		[SerializeField]
		float m_SpeedSnapping = 2f;
		
		//Limite para asignar el smoth del scroll
		[SerializeField]
		[Range( 0.0f, 100.0f )]
		float m_LimitSpeedBeforeSnap = 50f;
		
		//El tiempo de lerp a alcanzar
		[SerializeField]
		[Range( 0.0f, 1.0f )]
		float m_TotalTimeRatioLerp = 0.5f;
        
		//Es el porcentaje para cálculo de velocidad, Current * Porcentaje restante
		[SerializeField]
		[Range( 0.0f, 1.0f )]
		float m_RatioOfInterpolation = 0.03f;

#pragma warning restore 0649
		//Public

		public RectTransform GetSnapPosition() { return m_SnapPosition; }
		public RectTransform GetFirstItemTarget() { return m_FirstItemTarget; }

		/// <summary>
		/// Fails if m_FirstItemTarget is unassigned, and returns null if it has no LayoutElement.
		/// </summary>
		public LayoutElement GetItemLayoutElement()
		{
			return m_FirstItemTarget.GetComponent<LayoutElement>();
		}

		public bool ScrollingIsHorizontal() { return m_ScrollingIsHorizontal; }

		public float GetSpeedToSnapElement() { return m_SpeedSnapping; }
		public float GetLimitSpeedBeforeSnap() { return m_LimitSpeedBeforeSnap; }
		public float GetTotalTimeRatioLerp() { return m_TotalTimeRatioLerp; }
		public float GetRatioOfInterpolation() { return m_RatioOfInterpolation; }
	}
}
