// Stand-in of the Unity engine's rendering types for this project, not the real engine: they keep their values and draw nothing.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum TextureFormat
    {
        ARGB32 = 5
    }

    public enum TransparencySortMode
    {
        Orthographic = 2
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

        /// <summary>
        /// Unlike Unity, which returns null for a shader it cannot find, any name gives a shader
        /// here, made once and then cached per name.
        /// </summary>
        public static Shader Find(string name)
        {
            Shader s;
            if (!found.TryGetValue(name, out s))
            {
                found[name] = s = new Shader { name = name };
            }
            return s;
        }
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        Color[] pixels;

        /// <summary>
        /// The format and mipmap arguments are ignored, and pixels are always kept as Colors.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format = TextureFormat.ARGB32, bool mipmap = true)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public void SetPixel(int x, int y, Color color)
        {
            pixels[y * width + x] = color;
        }

        public void Apply()
        {
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        public Shader shader;

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "";
        }

        public Material(Material source)
        {
            color = source.color;
            mainTexture = source.mainTexture;
            shader = source.shader;
            name = source.name;
        }

        /// <summary>
        /// This is true for "_Color" and "_MainTex" alone, whatever the shader, whereas Unity asks
        /// the material's shader.
        /// </summary>
        public bool HasProperty(string property)
        {
            return property == "_Color" || property == "_MainTex";
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] sharedMaterials = new Material[0];
        bool own;

        public Material sharedMaterial
        {
            get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
            set
            {
                if (sharedMaterials.Length == 0)
                {
                    sharedMaterials = new Material[1];
                }
                sharedMaterials[0] = value;
            }
        }

        public Material material
        {
            get { return materials[0]; }
            set
            {
                sharedMaterial = value;
                own = true;
            }
        }

        public Material[] materials
        {
            get
            {
                if (!own)
                {
                    own = true;
                    if (sharedMaterials.Length == 0)
                    {
                        sharedMaterials = new[] { new Material(Shader.Find("Diffuse")) };
                    }
                    for (int i = 0; i < sharedMaterials.Length; i++)
                    {
                        Material m = sharedMaterials[i] != null ? new Material(sharedMaterials[i]) : new Material(Shader.Find("Diffuse"));
                        m.name += " (Instance)";
                        sharedMaterials[i] = m;
                    }
                }
                return (Material[])sharedMaterials.Clone();
            }
            set
            {
                sharedMaterials = (Material[])value.Clone();
                own = true;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        public Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position)
        {
            positions[index] = position;
        }
    }

    public class TextMesh : Component
    {
        public string text = "";
        public float characterSize = 1f;
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
    }

    public class Projector : Behaviour
    {
    }

    public class GUITexture : Behaviour
    {
        public Texture texture;
        public Rect pixelInset;
    }

    public static class RenderSettings
    {
        public static Color ambientLight;
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }

        public TextAsset(string text)
        {
            this.text = text;
        }
    }

    public static class Resources
    {
        /// <summary>
        /// Unity returns the built asset in its own type. This returns the first file named path
        /// plus any extension under Resources beside the program, always as a TextAsset.
        /// </summary>
        public static Object Load(string path)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            string file = Path.GetFileName(path);
            if (Directory.Exists(dir))
            {
                foreach (string f in Directory.GetFiles(dir, file + ".*"))
                {
                    return new TextAsset(File.ReadAllText(f)) { name = file };
                }
            }
            return null;
        }
    }
}
