// Stand-in for UnityEngine's renderers, meshes, materials, shaders, textures, fonts, TextMesh and the render settings (state only, nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor
	{
		UpperLeft,
		UpperCenter,
		UpperRight,
		MiddleLeft,
		MiddleCenter,
		MiddleRight,
		LowerLeft,
		LowerCenter,
		LowerRight
	}

	public enum TextAlignment
	{
		Left,
		Center,
		Right
	}

	public enum AnisotropicFiltering
	{
		Enable = 1,
		ForceEnable = 2
	}

	public enum BlendWeights
	{
		TwoBones = 2
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
	}

	public class Mesh : Object
	{
	}

	public class Font : Object
	{
		public delegate void FontTextureRebuildCallback();

		public FontTextureRebuildCallback textureRebuildCallback { get; set; }
	}

	public class Shader : Object
	{
		internal static readonly HashSet<string> s_keywords = new HashSet<string>();
		internal static readonly Dictionary<string, object> s_globals = new Dictionary<string, object>();

		public static void EnableKeyword(string keyword)
		{
			s_keywords.Add(keyword);
		}

		public static void DisableKeyword(string keyword)
		{
			s_keywords.Remove(keyword);
		}

		public static void SetGlobalFloat(string propertyName, float value)
		{
			s_globals[propertyName] = value;
		}

		public static void SetGlobalColor(string propertyName, Color value)
		{
			s_globals[propertyName] = value;
		}

		public static void SetGlobalVector(string propertyName, Vector4 value)
		{
			s_globals[propertyName] = value;
		}
	}

	public class Material : Object
	{
		Dictionary<string, object> m_properties;
		int m_propertiesOwner;

		public Material()
		{
		}

		public Material(Material source)
		{
			name = source.name;
			m_properties = new Dictionary<string, object>(source.Properties);
			m_propertiesOwner = GetInstanceID();
		}

		// A blank material has the main colour white, as the engine's default shaders do.
		Dictionary<string, object> Properties
		{
			get
			{
				bool fresh = m_properties == null;
				Dictionary<string, object> props = PartsState.Own(this, ref m_properties, ref m_propertiesOwner, p => new Dictionary<string, object>(p));
				if (fresh)
					props["_Color"] = Color.white;
				return props;
			}
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture
		{
			get { return Properties.TryGetValue("_MainTex", out object t) ? t as Texture : null; }
			set { Properties["_MainTex"] = value; }
		}

		public bool HasProperty(string propertyName)
		{
			return Properties.ContainsKey(propertyName);
		}

		public void SetColor(string propertyName, Color value)
		{
			Properties[propertyName] = value;
		}

		public Color GetColor(string propertyName)
		{
			return Properties.TryGetValue(propertyName, out object c) && c is Color color ? color : new Color(0f, 0f, 0f, 0f);
		}

		public float GetFloat(string propertyName)
		{
			return Properties.TryGetValue(propertyName, out object f) && f is float value ? value : 0f;
		}

		public bool SetPass(int pass)
		{
			return true;
		}
	}

	public class Renderer : Component
	{
		Material m_sharedMaterial;
		int m_materialOwner;

		public bool enabled = true;
		public bool useLightProbes;
		public Transform probeAnchor;

		public Material sharedMaterial
		{
			get { return m_sharedMaterial; }
			set
			{
				m_sharedMaterial = value;
				m_materialOwner = 0;
			}
		}

		// The renderer's own copy of its material, made on first use as the engine does (a blank one when it has none).
		public Material material
		{
			get
			{
				if (m_materialOwner != GetInstanceID() || m_sharedMaterial == null)
				{
					m_sharedMaterial = m_sharedMaterial == null ? new Material { name = "Default-Material (Instance)" } : new Material(m_sharedMaterial) { name = m_sharedMaterial.name + " (Instance)" };
					m_materialOwner = GetInstanceID();
				}
				return m_sharedMaterial;
			}
			set
			{
				m_sharedMaterial = value;
				m_materialOwner = GetInstanceID();
			}
		}

		// No mesh is kept, so the world bounds are a point at the object's position unless they were set.
		Bounds? m_bounds;
		public Bounds bounds
		{
			get { return m_bounds ?? new Bounds(transform.position, Vector3.zero); }
			set { m_bounds = value; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
	}

	[RequireComponent(typeof(MeshRenderer))]
	public class TextMesh : Component
	{
		public string text = "";
		public Font font;
		public int fontSize;
		public float characterSize = 1f;
		public float lineSpacing = 1f;
		public float offsetZ;
		public TextAnchor anchor = TextAnchor.UpperLeft;
		public TextAlignment alignment = TextAlignment.Left;
		public Color color = Color.white;
	}

	public class LODGroup : Component
	{
	}

	public static class GL
	{
		public const int LINES = 1;

		public static void Begin(int mode)
		{
		}

		public static void End()
		{
		}

		public static void Color(Color c)
		{
		}

		public static void Vertex3(float x, float y, float z)
		{
		}
	}

	public static class QualitySettings
	{
		public static AnisotropicFiltering anisotropicFiltering = AnisotropicFiltering.Enable;
		public static int antiAliasing;
		public static BlendWeights blendWeights = BlendWeights.TwoBones;
		public static int masterTextureLimit;
	}

	public static class RenderSettings
	{
		public static Color fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
	}
}
