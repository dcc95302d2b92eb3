/*
 * On start, unless _thisOnly is set, gives each direct child's renderer material the configured
 * render queue, 4000 by default, to control drawing order.
 */
using UnityEngine;

public class FrontNGUI : MonoBehaviour {

    public bool _thisOnly;      //すくり親パーティクル専用フラグ
    [SerializeField]
    private int _RenderQueue = 4000;
    
	void Start () {
	    if(_thisOnly != true)
        {
            Transform _thisChild = transform;

            // Only direct children change; reading .material gives each renderer its own material
            // instance.
            for (int i = 0; i < _thisChild.childCount; i++)
            {
                _thisChild.GetChild(i).gameObject.GetComponent<Renderer>().material.renderQueue = _RenderQueue;
            }
        }
	}
}
