// Stand-in for the game engine's components, textures, resources, web requests and settings:
// plain holders of state (no drawing, no collision detection), only what src/ calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using BigGustave;

namespace UnityEngine
{
    public class HideInInspector : Attribute { }

    public enum FilterMode { Point }
    public enum TextureFormat { ARGB32 }
    public enum TextAnchor { MiddleCenter }
    public enum ImagePosition { ImageAbove }

    [Flags]
    public enum RigidbodyConstraints { FreezePositionY = 4, FreezeRotation = 112 }

    public class Material
    {
        public Texture mainTexture;
    }

    public class Renderer : Component
    {
        public Material material = new();
    }

    public class SkinnedMeshRenderer : Renderer { }

    public class Animator : Behaviour { }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Only the tag and active state are checked here; Unity's Camera.main also requires the
        /// camera component to be enabled.
        /// </summary>
        public static Camera main => Engine.objects.FirstOrDefault(o => o.tag == "MainCamera" && o.activeInHierarchy)?.GetComponent<Camera>();
    }

    public class AudioClip : Object { }

    /// <summary>Sound is what the player hears: each one played is printed.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;

        public void PlayOneShot(AudioClip sound) => Console.WriteLine($"[sound] {sound?.name}");
        public void Play() => Console.WriteLine($"[sound] {clip?.name}");
        /// <summary>
        /// Stop has no effect here, and Play and PlayOneShot only print the clip's name, ignoring
        /// volume and loop, where Unity plays and stops real audio.
        /// </summary>
        public void Stop() { }
    }

    public class AnimationState
    {
        public float speed = 1;
    }

    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> states = new();
        public bool isPlaying { get; private set; }

        /// <summary>
        /// An unknown name creates a fresh state here; Unity returns null for a clip the component
        /// does not hold.
        /// </summary>
        public AnimationState this[string name] => states.TryGetValue(name, out var s) ? s : states[name] = new AnimationState();
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        /// <summary>
        /// The name is ignored: any Play since the last Stop counts and nothing ends on its own,
        /// while Unity tracks each clip and stops a non-looping one when it finishes.
        /// </summary>
        public bool IsPlaying(string name) => isPlaying;
    }

    public class Collider : Component
    {
        public bool isTrigger;
        public Vector3 size;
        public Bounds bounds => new(transform.position, size);
    }

    public class Collision
    {
        public Collider collider;
        public GameObject gameObject;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true;
        public RigidbodyConstraints constraints;

        internal void Integrate(float seconds)
        {
            if (useGravity) velocity.y -= 9.81f * seconds;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) velocity.y = 0;
            transform.position += velocity * seconds;
        }
    }

    public class GUIStyleState
    {
        public Texture2D background;
        public Color textColor;
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new(), active = new(), hover = new();
        public float fixedHeight;
        public TextAnchor alignment;
        public ImagePosition imagePosition;
    }

    public class GUIContent
    {
        public string text;
        public Texture image;
    }

    public class Texture : Object
    {
        public FilterMode filterMode;
        public int width, height;
    }

    /// <summary>Pixels row by row from the bottom-left corner.</summary>
    public class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

        public Color[] GetPixels() => GetPixels(0, 0, width, height);

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var block = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                Array.Copy(pixels, (y + j) * width + x, block, j * blockWidth, blockWidth);
            return block;
        }

        public void SetPixels(Color[] colors) => SetPixels(0, 0, width, height, colors);

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            for (int j = 0; j < blockHeight; j++)
                Array.Copy(colors, j * blockWidth, pixels, (y + j) * width + x, blockWidth);
        }

        /// <summary>
        /// Nothing is uploaded here, so pixels set with SetPixels are read back and encoded without
        /// Apply.
        /// </summary>
        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            var png = PngBuilder.Create(width, height, true);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    var c = pixels[y * width + x];
                    png.SetPixel(new Pixel((byte)(c.r * 255), (byte)(c.g * 255), (byte)(c.b * 255), (byte)(c.a * 255), false), x, height - 1 - y);
                }
            return png.Save();
        }

        /// <summary>Decodes a PNG; the file's top row becomes the texture's top row.</summary>
        internal void LoadPNG(byte[] data)
        {
            var png = Png.Open(data);
            width = png.Width;
            height = png.Height;
            pixels = new Color[width * height];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    var p = png.GetPixel(x, height - 1 - y);
                    pixels[y * width + x] = new Color(p.R / 255f, p.G / 255f, p.B / 255f, p.A / 255f);
                }
        }
    }

    /// <summary>PNGs under Resources/ next to the program; a texture's name is its file name.</summary>
    public static class Resources
    {
        static string Folder(string path) => Path.Combine(AppContext.BaseDirectory, "Resources", path);

        static Texture2D Read(string file)
        {
            var texture = new Texture2D(0, 0) { name = Path.GetFileNameWithoutExtension(file) };
            texture.LoadPNG(File.ReadAllBytes(file));
            return texture;
        }

        public static Object Load(string path) => File.Exists(Folder(path) + ".png") ? Read(Folder(path) + ".png") : null;

        public static Object[] LoadAll(string path) => !Directory.Exists(Folder(path)) ? new Object[0] :
            Directory.GetFiles(Folder(path), "*.png").OrderBy(Path.GetFileName, StringComparer.Ordinal).Select(Read).ToArray();
    }

    /// <summary>A real HTTP GET, done by the time the constructor returns.</summary>
    public class WWW
    {
        public string error;
        byte[] bytes;

        public WWW(string url)
        {
            try
            {
                using var client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
                using var response = client.GetAsync(url).Result;
                if ((int)response.StatusCode != 200) error = $"{(int)response.StatusCode} {response.ReasonPhrase}";
                else bytes = response.Content.ReadAsByteArrayAsync().Result;
            }
            catch (Exception e)
            {
                error = e.GetBaseException().Message;
            }
        }

        public void LoadImageIntoTexture(Texture2D texture) => texture.LoadPNG(bytes);

        public void Dispose() => bytes = null;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    /// <summary>Saved values, kept in memory for the program's life.</summary>
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, int> values = new();
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static int GetInt(string key) => values.GetValueOrDefault(key);
        public static void SetInt(string key, int value) => values[key] = value;
    }

    public static class Application
    {
        /// <summary>
        /// A game-data folder under the system temp directory, created on first read, not Unity's
        /// per-application folder.
        /// </summary>
        public static string persistentDataPath => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "game-data")).FullName;

        /// <summary>The scene loads when the current frame is over.</summary>
        public static void LoadLevel(string name) => Engine.pendingLevel = name;
    }

    public static class Input
    {
        public static Vector3 acceleration;
    }

    public static class Time
    {
        public static float timeScale = 1, deltaTime;
        public static readonly float fixedDeltaTime = 0.02f;
    }
}
