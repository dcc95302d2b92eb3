// Stand-in for Unity's renderers and particles: nothing is drawn; each keeps the values it is given.
namespace UnityEngine
{
	public class Material : Object
	{
		readonly System.Collections.Generic.Dictionary<string, object> values = new System.Collections.Generic.Dictionary<string, object>();

		public Texture mainTexture { get; set; }

		public void SetFloat(string name, float value) { values[name] = value; }
		public float GetFloat(string name) { return values.TryGetValue(name, out object v) ? (float)v : 0f; }
		public void SetColor(string name, Color value) { values[name] = value; }

		public Shader shader { get; set; }
		public int renderQueue { get; set; } = -1;
	
	}

	public class Renderer : Component
	{
		Material m;

		/// <summary>
		/// With no material set, reading this gives a new empty Material, whereas Unity returns a
		/// per-renderer copy of the shared material.
		/// </summary>
		public Material material { get { return m ?? (m = new Material()); } set { m = value; } }
		public bool enabled { get; set; } = true;
	}

	public class MeshRenderer : Renderer
	{
	}

	public class ParticleSystemRenderer : Renderer
	{
		public float lengthScale { get; set; }
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public float emissionRate { get; set; }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }

		public Color startColor { get; set; } = Color.white;
	
	}
}
