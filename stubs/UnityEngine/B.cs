// Stand-in for UnityEngine.Shader: a named handle; nothing is compiled or drawn.
namespace UnityEngine
{
	public partial class Shader : Object
	{
		/// <summary>Gives a shader carrying the asked name.</summary>
		public static Shader Find(string name)
		{
			Shader shader = new Shader();
			shader.name = name;
			return shader;
		}
	}
}
