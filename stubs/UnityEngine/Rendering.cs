// Stand-in for the Unity engine (not Unity itself): camera, screen, renderers, materials, text and
// ray casts, as state only: nothing is drawn. See README.md.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>An orthographic camera looking along +z.</summary>
	public class Camera : Behaviour
	{
		private float? fixedAspect;
		public float orthographicSize = 5;

		/// <summary>Screen.width / Screen.height unless set.</summary>
		public float aspect { get { return fixedAspect ?? (float)Screen.width / Screen.height; } set { fixedAspect = value; } }

		/// <summary>The first active camera tagged "MainCamera".</summary>
		public static Camera main { get { return Engine.FindAll(typeof(Camera)).Find(c => ((Camera)c).tag == "MainCamera" && ((Camera)c).enabled) as Camera; } }

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 p = transform.position;
			return new Ray(new Vector3(p.x + (position.x / Screen.width * 2 - 1) * orthographicSize * aspect,
				p.y + (position.y / Screen.height * 2 - 1) * orthographicSize, p.z), new Vector3(0, 0, 1));
		}
	}

	/// <summary>The screen's size in pixels, set by the host.</summary>
	public static class Screen
	{
		public static int width = 1024;
		public static int height = 768;
	}

	/// <summary>Draws its object with a material: here it keeps the state and tells the object's bounds.</summary>
	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();

		/// <summary>A unit box at the transform scaled by its lossy scale; with a TextMesh, the size of its text.</summary>
		public Bounds bounds
		{
			get
			{
				Vector3 scale = transform.lossyScale, size = Vector3.one;
				TextMesh text = GetComponent<TextMesh>();
				if (text != null)
				{
					string[] lines = text.text.Split('\n');
					int longest = 0;
					foreach (string line in lines) longest = Math.Max(longest, line.Length);
					size = new Vector3(longest * text.characterSize, lines.Length * text.characterSize, 0);
				}
				return new Bounds(transform.position, new Vector3(Math.Abs(size.x * scale.x), Math.Abs(size.y * scale.y), Math.Abs(size.z * scale.z)));
			}
		}
	}

	/// <summary>Named shader properties; color is "_Color", mainTexture is "_MainTex".</summary>
	public class Material : Object
	{
		private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return Get<Texture>("_MainTex"); } set { properties["_MainTex"] = value; } }

		public bool HasProperty(string name) { return properties.ContainsKey(name); }
		public void SetFloat(string name, float value) { properties[name] = value; }
		public float GetFloat(string name) { return Get<float>(name); }
		public void SetColor(string name, Color value) { properties[name] = value; }
		public Color GetColor(string name) { return Get<Color>(name); }
		public void SetTextureOffset(string name, Vector2 offset) { properties[name + "_ST"] = offset; }
		public Vector2 GetTextureOffset(string name) { return Get<Vector2>(name + "_ST"); }

		private T Get<T>(string name)
		{
			object value;
			return properties.TryGetValue(name, out value) && value is T ? (T)value : default(T);
		}
	}

	public class Texture : Object { }

	/// <summary>A texture; here it holds the downloaded bytes.</summary>
	public class Texture2D : Texture
	{
		private readonly byte[] data;
		public Texture2D(byte[] data) { this.data = data; }
		public byte[] GetRawTextureData() { return data; }
	}

	/// <summary>Text drawn by the object's renderer.</summary>
	public class TextMesh : Component
	{
		public string text = string.Empty;
		public float characterSize = 1;
	}

	/// <summary>A text file of the project.</summary>
	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }
		public string text { get; private set; }
	}

	/// <summary>Editor drawing: nothing is drawn.</summary>
	public static class Gizmos
	{
		public static Color color;
		public static void DrawCube(Vector3 center, Vector3 size) { }
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	/// <summary>A box, its center and size in local space, scaled by the object's lossy scale.</summary>
	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	public static class Physics
	{
		/// <summary>Every enabled BoxCollider on an active object that the ray crosses within distance.</summary>
		public static RaycastHit[] RaycastAll(Ray ray, float distance)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Object o in Engine.FindAll(typeof(BoxCollider)))
			{
				BoxCollider box = (BoxCollider)o;
				Vector3 scale = box.transform.lossyScale;
				Vector3 center = box.transform.position + Vector3.Scale(box.center, scale), half = Vector3.Scale(box.size, scale) * 0.5f;
				float enter = 0, exit = distance;
				float[] o3 = { ray.origin.x, ray.origin.y, ray.origin.z }, d3 = { ray.direction.x, ray.direction.y, ray.direction.z };
				float[] c3 = { center.x, center.y, center.z }, h3 = { Math.Abs(half.x), Math.Abs(half.y), Math.Abs(half.z) };
				for (int i = 0; i < 3 && enter <= exit; i++)
				{
					if (d3[i] == 0)
					{
						if (Math.Abs(o3[i] - c3[i]) > h3[i]) exit = -1;
						continue;
					}
					float t1 = (c3[i] - h3[i] - o3[i]) / d3[i], t2 = (c3[i] + h3[i] - o3[i]) / d3[i];
					enter = Math.Max(enter, Math.Min(t1, t2));
					exit = Math.Min(exit, Math.Max(t1, t2));
				}
				if (box.enabled && enter <= exit) hits.Add(new RaycastHit { collider = box });
			}
			return hits.ToArray();
		}
	}
}
