// Stand-in for the Unity 4 engine (UnityEngine): renderers, materials, textures, text meshes, the
// camera and the immediate GUI. Nothing is drawn; the state is kept, and the camera maps world,
// viewport and screen points as Unity does.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		Material materialValue;
		bool instanced;

		// As in Unity, the first read gives this renderer its own copy of the shared material.
		public Material material
		{
			get
			{
				if (!instanced)
				{
					materialValue = materialValue == null ? new Material(name) : new Material(materialValue);
					instanced = true;
				}
				return materialValue;
			}
			set
			{
				materialValue = value;
				instanced = true;
			}
		}

		public Material sharedMaterial
		{
			get { return materialValue; }
			set
			{
				materialValue = value;
				instanced = false;
			}
		}

		public bool isVisible
		{
			// Unity makes this true only while some camera actually renders the renderer, so it is
			// false for objects off screen; this stub has no culling and reports true for any
			// enabled renderer on an active object, wherever it is.
			get { return enabled && gameObject.activeInHierarchy; }
		}

		internal override void OnCloned(Component source)
		{
			instanced = false;
		}
	}

	public sealed class MeshRenderer : Renderer
	{
	}

	public sealed class Shader : Object
	{
		/// <summary>
		/// Unity returns null for a name it has no shader for; this stub never does, and builds a
		/// new shader carrying whatever name is passed, so a misspelt name still gives a usable
		/// material.
		/// </summary>
		public static Shader Find(string name)
		{
			Shader s = new Shader();
			s.name = name;
			return s;
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> properties = new Dictionary<string, object>();
		public Shader shader;

		public Material(string name)
		{
			this.name = name;
		}

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			properties = new Dictionary<string, object>(source.properties);
		}

		public Material(Shader shader)
		{
			this.shader = shader;
			name = shader != null ? shader.name : string.Empty;
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public Vector2 mainTextureOffset
		{
			get { return GetTextureOffset("_MainTex"); }
			set { SetTextureOffset("_MainTex", value); }
		}

		T Get<T>(string key, T defaultValue)
		{
			object v;
			return properties.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
		}

		public void SetFloat(string propertyName, float value) { properties[propertyName] = value; }
		public float GetFloat(string propertyName) { return Get(propertyName, 0f); }
		public void SetColor(string propertyName, Color color) { properties[propertyName] = color; }
		public Color GetColor(string propertyName) { return Get(propertyName, Color.white); }
		public void SetTexture(string propertyName, Texture texture) { properties[propertyName] = texture; }
		public Texture GetTexture(string propertyName) { return Get<Texture>(propertyName, null); }
		public void SetTextureOffset(string propertyName, Vector2 offset) { properties[propertyName + "_ST_offset"] = offset; }
		public Vector2 GetTextureOffset(string propertyName) { return Get(propertyName + "_ST_offset", Vector2.zero); }

		internal override Object CloneObject()
		{
			Material copy = new Material(this);
			copy.name = name + "(Clone)";
			return copy;
		}
	}

	public class Texture : Object
	{
		public int width = 64;
		public int height = 64;
	}

	public sealed class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public sealed class RenderTexture : Texture
	{
		public int depth;

		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
			this.depth = depth;
		}

		// There is no GPU memory to free.
		public void Release()
		{
		}
	}

	public enum TextAnchor
	{
		UpperLeft = 0,
		UpperCenter = 1,
		UpperRight = 2,
		MiddleLeft = 3,
		MiddleCenter = 4,
		MiddleRight = 5,
		LowerLeft = 6,
		LowerCenter = 7,
		LowerRight = 8
	}

	public sealed class TextMesh : Component
	{
		public string text = string.Empty;
		public Color color = Color.white;
		public TextAnchor anchor = TextAnchor.UpperLeft;
		public float characterSize = 1f;

		// Shown when its object is active and its renderer, if any, is enabled.
		public bool IsVisible
		{
			get
			{
				if (destroyed || !gameObject.activeInHierarchy)
					return false;
				Renderer r = GetComponent<Renderer>();
				return r == null || r.enabled;
			}
		}
	}

	public sealed class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f;
		public float depth;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public RenderTexture targetTexture;
		float aspectValue = -1f;

		// The enabled camera tagged MainCamera, as in Unity.
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.LiveObjects())
					if (go.tag == "MainCamera" && go.activeInHierarchy)
					{
						Camera c = go.GetComponent<Camera>();
						if (c != null && c.enabled)
							return c;
					}
				return null;
			}
		}

		public static Camera[] allCameras
		{
			get
			{
				List<Camera> found = new List<Camera>();
				foreach (GameObject go in Engine.LiveObjects())
					if (go.activeInHierarchy)
						foreach (Camera c in go.GetComponents<Camera>())
							if (c.enabled)
								found.Add(c);
				return found.ToArray();
			}
		}

		public float aspect
		{
			get { return aspectValue > 0f ? aspectValue : pixelRect.width / pixelRect.height; }
			set { aspectValue = value; }
		}

		public Rect pixelRect
		{
			// Always scaled from Screen.width and Screen.height, even when targetTexture is set;
			// Unity sizes the pixel rect of a camera that renders into a texture from that texture
			// instead, so aspect and the screen conversions differ for such cameras.
			get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
		}

		// Half the view's height at distance 1 (perspective) or at any distance (orthographic).
		float HalfHeight(float distance)
		{
			return orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * distance;
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = HalfHeight(local.z);
			if (h == 0f)
				return new Vector3(0.5f, 0.5f, local.z);
			return new Vector3(0.5f + local.x / (h * aspect) * 0.5f, 0.5f + local.y / h * 0.5f, local.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float h = HalfHeight(position.z);
			Vector3 local = new Vector3((position.x - 0.5f) * 2f * h * aspect, (position.y - 0.5f) * 2f * h, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return ViewportToScreenPoint(WorldToViewportPoint(position));
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(ScreenToViewportPoint(position));
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 viewport = ScreenToViewportPoint(position);
			if (orthographic)
			{
				viewport.z = nearClipPlane;
				return new Ray(ViewportToWorldPoint(viewport), transform.forward);
			}
			viewport.z = 1f;
			return new Ray(transform.position, ViewportToWorldPoint(viewport) - transform.position);
		}
	}

	public struct Ray
	{
		Vector3 originValue;
		Vector3 directionValue;

		public Ray(Vector3 origin, Vector3 direction)
		{
			originValue = origin;
			directionValue = direction.normalized;
		}

		public Vector3 origin { get { return originValue; } }
		public Vector3 direction { get { return directionValue; } }
	}

	public class GUI
	{
		public static Color color = Color.white;
		public static int depth;
		public static bool enabled = true;

		public static void DrawTexture(Rect position, Texture image)
		{
		}
	}

	public sealed class GUITexture : Behaviour
	{
		public Rect pixelInset;
		public Color color = Color.gray;
		public Texture texture;
	}
}
