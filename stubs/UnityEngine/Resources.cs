// Stand-in of the Unity engine: assets read from Resources/ in the output folder or registered
// by the host, and the drawing state of renderers, cameras and fonts (nothing is drawn).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
        static readonly Dictionary<string, Object> s_loaded = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        /// <summary>
        /// path is given without its extension: .txt gives a TextAsset, .wav an AudioClip and .png
        /// a Sprite. Null when there is no such asset.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (prefabs.TryGetValue(path, out Object prefab) && systemTypeInstance.IsInstanceOfType(prefab))
            {
                return prefab;
            }
            foreach (string extension in new[] { ".txt", ".wav", ".png" })
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + extension);
                if (!File.Exists(file))
                {
                    continue;
                }
                if (!s_loaded.TryGetValue(file, out Object asset))
                {
                    s_loaded[file] = asset = Read(file, extension);
                }
                if (systemTypeInstance.IsInstanceOfType(asset))
                {
                    return asset;
                }
            }
            return null;
        }

        static Object Read(string file, string extension)
        {
            byte[] bytes = File.ReadAllBytes(file);
            string name = Path.GetFileNameWithoutExtension(file);
            switch (extension)
            {
                case ".txt":
                    return new TextAsset { name = name, bytes = bytes };
                case ".wav":
                    return new AudioClip { name = name, length = WavLength(bytes) };
                default:
                    return new Sprite { name = name };
            }
        }

        // The data chunk's size over the byte rate in the fmt chunk.
        static float WavLength(byte[] bytes)
        {
            int byteRate = 1;
            for (int at = 12; at + 8 <= bytes.Length; at += 8 + BitConverter.ToInt32(bytes, at + 4))
            {
                string id = Encoding.ASCII.GetString(bytes, at, 4);
                if (id == "fmt ")
                {
                    byteRate = BitConverter.ToInt32(bytes, at + 16);
                }
                else if (id == "data")
                {
                    return BitConverter.ToInt32(bytes, at + 4) / (float)byteRate;
                }
            }
            return 0.0f;
        }
    }

    public class TextAsset : Object
    {
        public byte[] bytes { get; internal set; }
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Camera : Component
    {
        public float orthographicSize = 5.0f;
    }

    public enum FontStyle
    {
        Normal,
    }

    public struct CharacterInfo
    {
        public int advance;
    }

    /// <summary>
    /// A fixed-pitch font: every glyph is there, and its advance comes from the size alone.
    /// </summary>
    public class Font : Object
    {
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size, FontStyle style)
        {
            info = new CharacterInfo { advance = size * 3 / 5 };
            return true;
        }
    }
}
