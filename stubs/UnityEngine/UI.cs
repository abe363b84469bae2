/*
 * Stand-in for the engine's UI and video components (UnityEngine.UI, UnityEngine.Video) and the
 * UnityEngine.Events namespace, which the scripts only import: plain components, nothing is drawn.
 */
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text;
    }

    public class RawImage : MonoBehaviour
    {
        public Texture texture;
    }
}

namespace UnityEngine.Video
{
    public class VideoPlayer : MonoBehaviour
    {
        public void Play()
        {
            Debug.Log("VideoPlayer.Play " + name);
        }
    }
}

namespace UnityEngine.Events
{
}
