/*
 * Replaces the shader of this object's renderer material at start with the shader found under
 * _shaderName.
 */
using UnityEngine;

public class LoadCustomShader : MonoBehaviour {

    public string _shaderName;

	// Use this for initialization
	void Start () {
        // Only the first of SpriteRenderer, ParticleSystem or MeshRenderer found, in that order,
        // is changed. Accessing material gives that renderer its own material copy, so others
        // sharing it are unaffected.
        if (gameObject.GetComponent<SpriteRenderer>() != null)
        {
            //シェーダーを探す.
            Shader shader;
            shader = Shader.Find(_shaderName);

            //取得した値を使えるようにマテリアルに設定する.
            gameObject.GetComponent<SpriteRenderer>().material.shader = Shader.Find(_shaderName);
        }
        else if (gameObject.GetComponent<ParticleSystem>() != null)
        {
            //シェーダーを探す.
            Shader shader;
            shader = Shader.Find(_shaderName);

            //取得した値を使えるようにマテリアルに設定する.
            gameObject.GetComponent<ParticleSystem>().GetComponent<Renderer>().material.shader = Shader.Find(_shaderName);
        }
        else if (gameObject.GetComponent<MeshRenderer>() != null)
        {
            //シェーダーを探す.
            Shader shader;
            shader = Shader.Find(_shaderName);

            //取得した値を使えるようにマテリアルに設定する.
            gameObject.GetComponent<MeshRenderer>().material.shader = Shader.Find(_shaderName);
        }
	}
}
