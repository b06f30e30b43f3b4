// Stand-in for Unity's camera, renderers, textures, sound, particles and animation (Unity itself is not
// here; nothing is drawn or heard): they hold the state the scripts set, textures hold their pixels,
// and a sound that plays writes its clip's name to the log.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Textures keep their pixels in a row-major array indexed y * width + x, which Graphics.Blit
    /// fills from another texture by nearest-pixel scaling and ReadPixels copies out of
    /// RenderTexture.active; the other classes only hold the values the scripts set.
    /// </summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        /// <summary>The enabled camera on an active object tagged MainCamera.</summary>
        public static Camera main
        {
            get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera"); }
        }

        /// <summary>A perspective projection along the camera's forward axis: (0,0) bottom left, (1,1) top right.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = local.z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float halfWidth = halfHeight * Screen.width / Screen.height;
            return new Vector3(0.5f + 0.5f * local.x / halfWidth, 0.5f + 0.5f * local.y / halfHeight, local.z);
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        [NonSerialized] bool _ownMaterial;

        /// <summary>The renderer's own instance, made from the shared material on first use.</summary>
        public Material material
        {
            get
            {
                if (!_ownMaterial)
                {
                    sharedMaterial = sharedMaterial == null ? new Material() : new Material(sharedMaterial);
                    _ownMaterial = true;
                }
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                _ownMaterial = true;
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Material : Object
    {
        public Texture mainTexture;

        public Material() { }
        public Material(Material source) { mainTexture = source.mainTexture; name = source.name; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        /// <summary>In pixels from the rect's corner.</summary>
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }

        /// <summary>pivot is given as a fraction of the rect.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100)
        {
            return new Sprite { texture = texture, rect = rect, pivot = Vector2.Scale(pivot, rect.size), pixelsPerUnit = pixelsPerUnit, name = texture.name };
        }
    }

    public enum TextureFormat { RGBA32 = 4 }

    public class Texture : Object
    {
        public int width, height;
        internal Color32[] pixels;

        internal void CopyFrom(Texture source)
        {
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                    pixels[y * width + x] = source.pixels[y * source.height / height * source.width + x * source.width / width];
        }
    }

    public class Texture2D : Texture
    {
        /// <summary>
        /// format and mipmap are ignored here, unlike Unity, where they set how the pixels are
        /// stored.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format = TextureFormat.RGBA32, bool mipmap = true)
        {
            this.width = width;
            this.height = height;
            pixels = new Color32[width * height];
        }

        public Color32[] GetPixels32() { return (Color32[])pixels.Clone(); }

        public void SetPixels32(Color32[] colors) { Array.Copy(colors, pixels, pixels.Length); }

        /// <summary>
        /// Apply does nothing here, unlike Unity, which uploads the pixels to the GPU.
        /// </summary>
        public void Apply(bool updateMipmaps = true) { }

        /// <summary>Copies a block of the active RenderTexture into this texture at destX, destY.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture from = RenderTexture.active;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    pixels[(destY + y) * width + destX + x] = from.pixels[((int)source.y + y) * from.width + (int)source.x + x];
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            pixels = new Color32[width * height];
        }
    }

    public static class Graphics
    {
        /// <summary>Copies the source's pixels into the destination, scaled to its size.</summary>
        public static void Blit(Texture source, RenderTexture dest) { dest.CopyFrom(source); }
    }

    public class ParticleSystem : Component
    {
        public float emissionRate = 10;
        public bool enableEmission = true;
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        /// <summary>
        /// Clear does nothing here, unlike Unity, which removes the system's live particles.
        /// </summary>
        public void Clear() { }
    }

    public class Animator : Behaviour
    {
        [NonSerialized] Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        [NonSerialized] string _state;

        public void SetBool(string name, bool value) { _bools[name] = value; }
        public bool GetBool(string name) { bool value; return _bools.TryGetValue(name, out value) && value; }
        /// <summary>
        /// CrossFade only records the state name here, unlike Unity, which blends to that state
        /// over transitionDuration.
        /// </summary>
        public void CrossFade(string stateName, float transitionDuration) { _state = stateName; }
    }

    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, playOnAwake = true;
        public float spatialBlend, pitch = 1;
        public AudioRolloffMode rolloffMode;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Debug.Log("Sound: " + (clip == null ? "none" : clip.name));
        }

        public void Stop() { isPlaying = false; }

        public void PlayOneShot(AudioClip clip) { Debug.Log("Sound: " + (clip == null ? "none" : clip.name)); }
    }
}
