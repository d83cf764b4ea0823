// Stand-in for the Unity engine: renderers, meshes, materials, textures, sprites, cameras and canvases (nothing is drawn; values are kept).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureWrapMode { Repeat, Clamp }
	public enum TextureFormat { Alpha8 = 1, ARGB32 = 5, RGBA32 = 4 }
	public enum RenderTextureFormat { ARGB32 = 0 }
	public enum SpriteMaskInteraction { None, VisibleInsideMask, VisibleOutsideMask }

	public class Material : Object
	{
		private readonly Dictionary<string, object> mProperties = new Dictionary<string, object>();

		public Material() { }

		/// <summary>A copy with the source's properties and texture.</summary>
		public Material(Material source)
		{
			mProperties = new Dictionary<string, object>(source.mProperties);
			mainTexture = source.mainTexture;
		}

		public Texture mainTexture { get; set; }

		public void SetColor(string name, Color value) { mProperties[name] = value; }
		public void SetFloat(string name, float value) { mProperties[name] = value; }
		public void SetVector(string name, Vector4 value) { mProperties[name] = value; }
		public void SetTexture(string name, Texture value) { mProperties[name] = value; }
	}

	public class Texture : Object
	{
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; }
	}

	public class Texture2D : Texture
	{
		private byte[] mData;

		/// <summary>
		/// Size, format and mip chain are dropped in this stub, so the texture has no width or
		/// height; Unity's Texture2D keeps them.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) { }

		public void LoadRawTextureData(byte[] data) { mData = data; }
		/// <summary>
		/// Empty here; in Unity, Apply uploads the changed pixel data to the GPU.
		/// </summary>
		public void Apply() { }
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			this.width = width;
			this.height = height;
		}

		public int width { get; private set; }
		public int height { get; private set; }
	}

	/// <summary>Placeholder sprite: one world unit square unless told otherwise.</summary>
	public class Sprite : Object
	{
		public Bounds bounds { get; set; } = new Bounds(Vector3.zero, new Vector3(1, 1, 0));
	}

	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public int[] triangles { get; set; } = new int[0];

		public void Clear()
		{
			vertices = new Vector3[0];
			uv = new Vector2[0];
			triangles = new int[0];
		}
	}

	public class MeshFilter : Component
	{
		private Mesh mMesh;

		public Mesh mesh { get { return mMesh ?? (mMesh = new Mesh()); } set { mMesh = value; } }
	}

	public class Renderer : Component
	{
		private Material mMaterial;

		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }
		public Material material { get { return mMaterial ?? (mMaterial = new Material()); } set { mMaterial = value; } }
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SpriteRenderer : Renderer
	{
		private Sprite mSprite;

		public Sprite sprite { get { return mSprite ?? (mSprite = new Sprite()); } set { mSprite = value; } }
		public Color color { get; set; } = Color.white;
		public SpriteMaskInteraction maskInteraction { get; set; }
	}

	public class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5f;
		public RenderTexture targetTexture { get; set; }

		/// <summary>The first active, enabled camera tagged "MainCamera", as Unity finds it.</summary>
		public static Camera main { get { return System.Array.Find(FindObjectsOfType<Camera>(), c => c.CompareTag("MainCamera")); } }

		/// <summary>
		/// Draws nothing in this stub, unlike Unity, where Render draws the camera's view at once.
		/// </summary>
		public void Render() { }

		/// <summary>Orthographic projection of a world point to pixels (origin bottom-left), ignoring camera rotation.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			float width = targetTexture != null ? targetTexture.width : Screen.width;
			float height = targetTexture != null ? targetTexture.height : Screen.height;
			Vector3 local = position - transform.position;
			float halfHeight = orthographicSize;
			float halfWidth = orthographicSize * width / height;
			return new Vector3((local.x / halfWidth + 1f) * 0.5f * width, (local.y / halfHeight + 1f) * 0.5f * height, local.z);
		}
	}

	public class Canvas : Behaviour
	{
		public float scaleFactor { get; set; } = 1f;
		public int sortingOrder { get; set; }

		/// <summary>
		/// Does nothing here; Unity recomputes the layout of every canvas.
		/// </summary>
		public static void ForceUpdateCanvases() { }
	}

	public class TextGenerator
	{
		private readonly UI.Text mText;

		public TextGenerator(UI.Text text) { mText = text; }

		/// <summary>No layout is done: the label's own font size is taken as the best fit, in pixels.</summary>
		public int fontSizeUsedForBestFit { get { return mText.fontSize; } }
	}
}
