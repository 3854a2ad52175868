// Stand-in for the Unity engine's UI components (UnityEngine.UI): they hold the values the game
// sets and reads; nothing is drawn.
namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		[SerializeField] Color m_Color = Color.white;

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
	}

	public class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		[SerializeField] string m_Text = "";

		public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
	}

	public class Image : MaskableGraphic
	{
		[SerializeField] Sprite m_Sprite;
		[SerializeField] float m_FillAmount = 1f;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
	}

	public class Selectable : MonoBehaviour { }

	public class Slider : Selectable
	{
		[SerializeField] float m_Value;

		/// <summary>
		/// Any value is stored as given in this stub; Unity's Slider clamps it to
		/// minValue..maxValue (0 to 1 by default).
		/// </summary>
		public virtual float value { get { return m_Value; } set { m_Value = value; } }
	}

	public class Toggle : Selectable
	{
		[SerializeField] bool m_IsOn;

		public bool isOn { get { return m_IsOn; } set { m_IsOn = value; } }
	}

	public class InputField : Selectable
	{
		[SerializeField] string m_Text = "";

		public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
	}

	public class Shadow : MonoBehaviour { }

	public class Outline : Shadow { }
}
