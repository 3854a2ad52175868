// Stand-in for the TextMesh Pro text component: it holds its text (colour and the rest come from the
// UI graphic base). Nothing is drawn.
using UnityEngine;

namespace TMPro
{
	public class TextMeshPro : UnityEngine.UI.MaskableGraphic
	{
		[SerializeField] string m_text = "";

		public string text
		{
			get { return m_text; }
			set { m_text = value; }
		}
	}
}
