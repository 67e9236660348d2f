// Stand-in for the UI part of the Unity engine (UnityEngine.UI): graphics hold their values, nothing is drawn.
namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color
		{
			get;
			set;
		} = Color.white;
	}

	public class Text : Graphic
	{
		public string text
		{
			get;
			set;
		} = "";
	}

	public class Image : Graphic
	{
		public Sprite sprite
		{
			get;
			set;
		}

		public float fillAmount
		{
			get;
			set;
		} = 1f;
	}

	public class InputField : Behaviour
	{
		public string text
		{
			get;
			set;
		} = "";
	}
}
