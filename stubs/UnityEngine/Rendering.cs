// Stand-in for the Unity engine (UnityEngine): cameras, sprites, audio and canvases. Written for
// this project from the scripts' calls; Unity itself cannot be had here. It is not a renderer:
// nothing is drawn, and a clip "played" is a logged line.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        /// <summary>The active camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in EngineHost.LiveObjects())
                {
                    Camera cam = go.GetComponent<Camera>();
                    if (cam != null && go.tag == "MainCamera" && go.activeInHierarchy)
                    {
                        return cam;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Ignores the camera's rotation and any perspective projection, unlike Unity, which
        /// projects through the camera's full transform and projection.
        /// </summary>
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / (2 * orthographicSize * aspect) + 0.5f, (p.y - c.y) / (2 * orthographicSize) + 0.5f, p.z - c.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (v.x - 0.5f) * 2 * orthographicSize * aspect, c.y + (v.y - 0.5f) * 2 * orthographicSize, c.z + v.z);
        }
    }

    public class Sprite : Object
    {
        public Bounds bounds = new Bounds(Vector3.zero, new Vector3(1, 1, 0));
        public Rect rect { get { return new Rect(0, 0, bounds.size.x * 100, bounds.size.y * 100); } }
    }

    public class Material : Object { }

    public class Font : Object { }

    public class AudioClip : Object { }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public Material material;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        /// <summary>The sprite's size about the transform's position.</summary>
        public Bounds bounds
        {
            get
            {
                Vector3 size = sprite == null ? Vector3.zero : sprite.bounds.size;
                Vector3 scale = transform.localScale;
                return new Bounds(transform.position, new Vector3(size.x * scale.x, size.y * scale.y, 0));
            }
        }
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    /// <summary>The audio device's stand-in: what would be heard is logged.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool ignoreListenerVolume;
        public bool isPlaying;

        float Heard { get { return ignoreListenerVolume ? volume : volume * AudioListener.volume; } }

        public void Play()
        {
            // Nothing is heard and isPlaying stays true until Pause is called, unlike Unity, where
            // it turns false once the clip ends.
            isPlaying = true;
            Debug.Log("[audio] " + (clip == null ? name : clip.name) + " plays at volume " + Heard);
        }

        public void Pause()
        {
            isPlaying = false;
            Debug.Log("[audio] " + (clip == null ? name : clip.name) + " paused");
        }

        /// <summary>
        /// The position is ignored here, while Unity plays the clip from a temporary object placed
        /// at that point.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1)
        {
            float heard = volume * AudioListener.volume;
            Debug.Log("[audio] " + clip.name + (heard > 0 ? " plays at volume " + heard : " muted"));
        }
    }

    public class Canvas : Behaviour
    {
        public bool overrideSorting;
        public int sortingOrder;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
    }
}
