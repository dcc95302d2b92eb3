// Stand-in for Unity's renderers and particles: nothing is drawn; each keeps the values it is given.
namespace UnityEngine
{
	public partial class Material : Object
	{
		readonly System.Collections.Generic.Dictionary<string, object> values = new System.Collections.Generic.Dictionary<string, object>();

		public Texture mainTexture { get; set; }

		public void SetFloat(string name, float value) { values[name] = value; }
		public float GetFloat(string name) { return values.TryGetValue(name, out object v) ? (float)v : 0f; }
		public void SetColor(string name, Color value) { values[name] = value; }
	}

	public partial class Renderer : Component
	{
		Material m;

		public Material material { get { return m ?? (m = new Material()); } set { m = value; } }
		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }
	}

	public partial class MeshRenderer : Renderer
	{
	}

	public partial class ParticleSystemRenderer : Renderer
	{
		public float lengthScale { get; set; }
	}

	public partial class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public float emissionRate { get; set; }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}
}
