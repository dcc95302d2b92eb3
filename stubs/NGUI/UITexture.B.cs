// Stand-in for NGUI UITexture's shader: the shader is kept, nothing is drawn.
using UnityEngine;

public partial class UITexture
{
	public Shader shader;
}
