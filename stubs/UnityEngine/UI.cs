// Stand-in for the game engine's UI components (UnityEngine.UI Image and Text): they keep what
// the scripts set.
namespace UnityEngine.UI
{
	public class Image : Behaviour, ISized
	{
		public Sprite sprite;
		public Color color = Color.white;
		public Vector2 size;
		public Vector2 Size { get { return size; } }
		public void SetNativeSize() { if (sprite != null) size = sprite.size; }
	}

	public class Text : Behaviour
	{
		public string text = "";
	}
}
