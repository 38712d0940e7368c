// Stand-in for Unity's rendering, sound and animation: they hold their data and draw nothing.
// Mesh, MeshFilter, the renderers, Material, Shader, textures, Camera, GL, Projector, Light,
// AudioClip, AudioSource and Animator.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];
        public int[] triangles = new int[0];
        public Vector2[] uv = new Vector2[0];
        public Vector3[] normals = new Vector3[0];
        public Color[] colors = new Color[0];
        public Bounds bounds;
        /// <summary>Setting the vertices recalculates the bounds, as in Unity.</summary>
        public Vector3[] vertices { get => verts; set { verts = value; RecalculateBounds(); } }
        public void RecalculateBounds()
        {
            if (verts.Length == 0) { bounds = new Bounds(); return; }
            Vector3 min = verts[0], max = verts[0];
            foreach (Vector3 v in verts)
            {
                min = new Vector3(Mathf.Min(min.x, v.x), Mathf.Min(min.y, v.y), Mathf.Min(min.z, v.z));
                max = new Vector3(Mathf.Max(max.x, v.x), Mathf.Max(max.y, v.y), Mathf.Max(max.z, v.z));
            }
            bounds = new Bounds((min + max) / 2, max - min);
        }
        /// <summary>Each vertex gets the normalised sum of its triangles' face normals.</summary>
        public void RecalculateNormals()
        {
            normals = new Vector3[verts.Length];
            for (int i = 0; i + 2 < triangles.Length; i += 3)
            {
                int a = triangles[i], b = triangles[i + 1], c = triangles[i + 2];
                Vector3 n = Vector3.Cross(verts[b] - verts[a], verts[c] - verts[a]);
                normals[a] += n;
                normals[b] += n;
                normals[c] += n;
            }
            for (int i = 0; i < normals.Length; i++) normals[i] = normals[i].normalized;
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        /// <summary>
        /// Unity gives each MeshFilter its own copy of the mesh on the first read of mesh. This
        /// stub returns and replaces the shared mesh itself.
        /// </summary>
        public Mesh mesh { get => sharedMesh; set => sharedMesh = value; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material[] mats = new Material[1];
        [NonSerialized] bool instanced;
        public Material sharedMaterial { get => mats.Length > 0 ? mats[0] : null; set => mats = new[] { value }; }
        public Material[] sharedMaterials { get => mats; set => mats = value; }
        /// <summary>The first read makes this renderer its own copy of the material, as in Unity.</summary>
        public Material material
        {
            get
            {
                if (!instanced && mats.Length > 0 && mats[0] != null) mats[0] = new Material(mats[0]);
                instanced = true;
                return sharedMaterial;
            }
            set { sharedMaterial = value; instanced = true; }
        }
        /// <summary>
        /// Unlike Unity, reading materials copies only the array, not the materials. Changes made
        /// through it reach every renderer that shares those materials.
        /// </summary>
        public Material[] materials { get => (Material[])mats.Clone(); set => mats = (Material[])value.Clone(); }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
        /// <summary>Copies the current pose, here the mesh as it is, into the given mesh.</summary>
        public void BakeMesh(Mesh mesh)
        {
            if (sharedMesh == null) return;
            mesh.vertices = sharedMesh.vertices;
            mesh.triangles = sharedMesh.triangles;
            mesh.normals = sharedMesh.normals;
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Unity returns null for a shader name it cannot find. This stub always makes a new shader
        /// with the given name.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public Shader shader;
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            values = new Dictionary<string, object>(source.values);
        }
        T Get<T>(string name, T fallback) => values.TryGetValue(name, out object v) && v is T t ? t : fallback;
        /// <summary>
        /// True only for names set on this material, whereas Unity checks the properties of the
        /// shader.
        /// </summary>
        public bool HasProperty(string name) => values.ContainsKey(name);
        public void SetFloat(string name, float value) => values[name] = value;
        public float GetFloat(string name) => Get(name, 0f);
        public void SetColor(string name, Color value) => values[name] = value;
        public Color GetColor(string name) => Get(name, Color.white);
        public void SetTexture(string name, Texture value) => values[name] = value;
        public Texture GetTexture(string name) => Get<Texture>(name, null);
        public void SetMatrix(string name, Matrix4x4 value) => values[name] = value;
        public Matrix4x4 GetMatrix(string name) => Get(name, Matrix4x4.identity);
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
    }

    public enum FilterMode { Point }
    public enum TextureWrapMode { Clamp }
    public class Texture : Object
    {
        public int width, height;
        public FilterMode filterMode;
        public TextureWrapMode wrapMode;
    }
    public class Texture2D : Texture
    {
        Color[] pixels;
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }
        public void SetPixels(Color[] colors) => pixels = (Color[])colors.Clone();
        public Color[] GetPixels() => (Color[])pixels.Clone();
        public void Apply() { }
    }
    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }
    }
    public class Sprite : Object { }

    public enum CameraClearFlags { Color }
    public enum DepthTextureMode { None }
    public enum RenderingPath { Forward }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60, nearClipPlane = 0.3f, farClipPlane = 1000, orthographicSize = 5;
        public float aspect = 16f / 9f;
        public bool orthographic;
        public CameraClearFlags clearFlags;
        public Color backgroundColor;
        public DepthTextureMode depthTextureMode;
        public RenderingPath renderingPath;
        public int cullingMask = -1;
        public RenderTexture targetTexture;

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in World.Snapshot())
                    if (go.tag == "MainCamera" && go.activeInHierarchy && go.GetComponent<Camera>() is Camera c && c.enabled) return c;
                return null;
            }
        }

        public Matrix4x4 projectionMatrix => orthographic
            ? Matrix4x4.Ortho(-orthographicSize * aspect, orthographicSize * aspect, -orthographicSize, orthographicSize, nearClipPlane, farClipPlane)
            : Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);

        /// <summary>World to camera space, with the camera looking down -z as in OpenGL.</summary>
        public Matrix4x4 worldToCameraMatrix
        {
            get
            {
                Quaternion inv = Quaternion.Inverse(transform.rotation);
                Matrix4x4 m = Matrix4x4.TRS(-(inv * transform.position), inv, Vector3.one);
                m.m20 = -m.m20; m.m21 = -m.m21; m.m22 = -m.m22; m.m23 = -m.m23;
                return m;
            }
        }

        /// <summary>
        /// Always a perspective ray from the camera's position, even when orthographic is set.
        /// Unity casts parallel rays from the near plane for an orthographic camera.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float h = MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            float x = (position.x / Screen.width * 2 - 1) * h * aspect, y = (position.y / Screen.height * 2 - 1) * h;
            return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1));
        }
        public void RenderWithShader(Shader shader, string replacementTag) { }
    }
    public static class GL
    {
        /// <summary>
        /// Returns the matrix unchanged, where Unity adjusts it to the conventions of the graphics
        /// API.
        /// </summary>
        public static Matrix4x4 GetGPUProjectionMatrix(Matrix4x4 proj, bool renderIntoTexture) => proj;
    }

    public class Projector : Behaviour
    {
        public Material material;
        public int ignoreLayers;
        public float nearClipPlane = 0.1f, farClipPlane = 100, fieldOfView = 60, orthographicSize = 10, aspectRatio = 1;
        public bool orthographic;
    }

    public class Light : Behaviour
    {
        public float intensity = 1;
    }

    /// <summary>A clip is only its length in seconds.</summary>
    public class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = lengthSamples / (float)frequency };
    }

    /// <summary>Play starts the clip from its beginning, and it plays for the clip's length.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public int playCount;
        float end;
        public bool isPlaying => Time.time < end;
        public void Play()
        {
            playCount++;
            end = Time.time + (clip == null ? 0 : clip.length);
        }
    }

    /// <summary>Keeps parameters, speed, layer weights and the last state given to CrossFade.</summary>
    public class Animator : Behaviour
    {
        public float speed = 1;
        public string state;
        [NonSerialized] Dictionary<string, object> parameters = new Dictionary<string, object>();
        [NonSerialized] Dictionary<int, float> layers = new Dictionary<int, float>();
        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && v is bool b && b;
        /// <summary>
        /// Unlike Unity, where a transition consumes a trigger, the trigger here stays true until
        /// it is set otherwise.
        /// </summary>
        public void SetTrigger(string name) => parameters[name] = true;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public void SetLayerWeight(int layer, float weight) => layers[layer] = weight;
        public float GetLayerWeight(int layer) => layers.TryGetValue(layer, out float w) ? w : layer == 0 ? 1 : 0;
        /// <summary>
        /// The state changes at once, with no transition over the given duration.
        /// </summary>
        public void CrossFade(string stateName, float normalizedTransitionDuration) => state = stateName;
    }
}
