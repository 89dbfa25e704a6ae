/*
 * Test component that gives an Image its own copy of its material and, at Start, sets named
 * texture and color properties on that copy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.Components.Test
{
    public class ShaderTester : MonoBehaviour
    {
        public Image m_Img;
        public List<Texture2D> m_Text;
        public Renderer m_Renderer;
        public void Start()
        {
            // Copying first keeps these changes off the shared material asset.
            m_Img.material = new Material(m_Img.material);

            var t = m_Img.material;
            // m_Text must hold at least three textures, which are read at indices 0 to 2.
            t.SetTexture("_Layer1Tex", m_Text[0]);
            t.SetColor("_Colort", Color.white);
            t.SetColor("_Layer1Color", Color.white);
            t.SetColor("_Layer2Color", Color.white);
            t.SetTexture("_Layer2Tex", m_Text[1]);
            t.SetTexture("_MainText", m_Text[2]);
        }
    }
}
