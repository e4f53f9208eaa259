// Stand-in for the engine's TextMesh and GUIText: the text an object would show (nothing is drawn).
namespace UnityEngine
{
	public class TextMesh : Component
	{
		public string text = "";
	}

	public class GUIText : Behaviour
	{
		public string text = "";
	}
}
