/*
 * Lets animations drive a UISprite's size through float fields: Start copies the current size in,
 * and each LateUpdate writes them back, truncated to int, when they differ.
 */
using UnityEngine;

[RequireComponent(typeof(UISprite))]
public class SpriteSizeAnimationHelper:MonoBehaviour
{
	public float width;
	public float height;
	private UISprite sprite;

	private void Start()
	{
		sprite = GetComponent<UISprite>();
		width = (float)sprite.width;
		height = (float)sprite.height;
	}

	private void LateUpdate()
	{
		if (sprite.width != (int)width) {
			sprite.width = (int)width;
		}
		if (sprite.height != (int)height) {
			sprite.height = (int)height;
		}
	}
}
