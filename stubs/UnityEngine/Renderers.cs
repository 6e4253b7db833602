// Stand-in for the Unity engine: renderers, materials, textures, sprites, text meshes, audio and Resources (blank placeholders).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
		Material mat;
		/// <summary>This renderer's own material (made on first use, copied by Instantiate).</summary>
		public Material material { get { return mat ?? (mat = new Material()); } set { mat = value; } }
		internal override Component CloneEngine() { var r = (Renderer)base.CloneEngine(); if (mat != null) r.mat = new Material(mat); return r; }
	}
	public class SpriteRenderer : Renderer { public Sprite sprite; }
	public class MeshRenderer : Renderer { }

	public class Material : Object
	{
		public Texture mainTexture;
		public Vector2 mainTextureOffset;
		public Material() { }
		public Material(Material source) { name = source.name; mainTexture = source.mainTexture; mainTextureOffset = source.mainTextureOffset; }
	}
	public class Texture : Object { }
	public class Texture2D : Texture { }

	/// <summary>A blank placeholder sprite with a name.</summary>
	public class Sprite : Object { public Sprite(string name) { this.name = name; } }

	public class TextMesh : Component { public string text; }

	public class AudioSource : Behaviour
	{
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Sprite[]> atlases = new Dictionary<string, Sprite[]>();
		/// <summary>The sprites the host registered under that path (Host.RegisterSprites); nothing else is loadable.</summary>
		public static T[] LoadAll<T>(string path) where T : Object
		{
			return atlases.TryGetValue(path, out var s) ? s.OfType<T>().ToArray() : new T[0];
		}
	}
}
