using UnityEngine;

public class EffectScroll : MonoBehaviour {
    public float _speedX;
    public UITexture uitex;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
        Rect r = uitex.uvRect;
        // Repeat wraps the offset into [0,1). At _speedX 0.5 the texture loops every 2 seconds.
        r.x = Mathf.Repeat(Time.time * _speedX, 1);
        uitex.uvRect = r;
	}
}
