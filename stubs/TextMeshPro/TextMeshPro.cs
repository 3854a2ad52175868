// Stand-in for the TextMesh Pro text components: they hold their text (colour and the rest come
// from the UI graphic base). Nothing is drawn.
using UnityEngine;

namespace TMPro
{
	public class TMP_Text : UnityEngine.UI.MaskableGraphic
	{
		[SerializeField] string m_text = "";

		public string text
		{
			get { return m_text; }
			set { m_text = value; }
		}
	}

	public class TextMeshPro : TMP_Text
	{
	}
}
