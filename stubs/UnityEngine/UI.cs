// Stand-in of the Unity engine's UI: the text and image elements the scripts set.
namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    public class RawImage : Component
    {
        public Texture texture;
    }
}
