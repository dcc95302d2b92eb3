// Stand-in for UnityEngine.Material: the shader and render queue it is given.
namespace UnityEngine
{
	public partial class Material
	{
		public Shader shader { get; set; }
		public int renderQueue { get; set; } = -1;
	}
}
