// Stand-in for NGUI's widgets: rects with anchors, labels, sprites, textures, panels and fonts. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIRect : MonoBehaviour
{
	public class AnchorPoint
	{
		public Transform target;
		public float relative;
		public int absolute;

		public void Set(Transform target, float relative, float absolute)
		{
			this.target = target;
			this.relative = relative;
			this.absolute = Mathf.FloorToInt(absolute + 0.5f);
		}
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint();
	public AnchorPoint bottomAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint();

	public virtual float alpha { get; set; } = 1f;

	public void SetAnchor(GameObject go)
	{
		Transform t = go != null ? go.transform : null;
		leftAnchor.target = rightAnchor.target = bottomAnchor.target = topAnchor.target = t;
	}

	/// <summary>
	/// Does nothing in this stub; in NGUI it resets the anchors and moves the rect to them at once.
	/// </summary>
	public void ResetAndUpdateAnchors() { }

	public void SetRect(float x, float y, float width, float height)
	{
		UIWidget widget = this as UIWidget;
		if (widget != null)
		{
			widget.SetRect(x, y, width, height);
			return;
		}
		transform.localPosition = new Vector3(x + width * 0.5f, y + height * 0.5f);
	}
}

public class UIWidget : UIRect
{
	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth;

	public Color color { get { return mColor; } set { mColor = value; } }
	public override float alpha { get { return mColor.a; } set { mColor.a = value; } }
	public int width { get { return mWidth; } set { mWidth = value; } }
	public int height { get { return mHeight; } set { mHeight = value; } }
	public int depth { get { return mDepth; } set { mDepth = value; } }

	public void SetRect(float x, float y, float width, float height)
	{
		mWidth = Mathf.RoundToInt(width);
		mHeight = Mathf.RoundToInt(height);
		transform.localPosition = new Vector3(x + width * 0.5f, y + height * 0.5f);
	}

	/// <summary>
	/// Empty here, so nothing is snapped to pixel size, unlike NGUI.
	/// </summary>
	public virtual void MakePixelPerfect() { }

	/// <summary>Left, top, right and bottom edge centres in the space of relativeTo.</summary>
	public Vector3[] GetSides(Transform relativeTo)
	{
		// Measured from the centre as if the pivot were central; NGUI's sides follow the widget's
		// pivot.
		Vector3 c = relativeTo != null ? relativeTo.InverseTransformPoint(transform.position) : transform.position;
		float w = mWidth * 0.5f, h = mHeight * 0.5f;
		return new[] { new Vector3(c.x - w, c.y), new Vector3(c.x, c.y + h), new Vector3(c.x + w, c.y), new Vector3(c.x, c.y - h) };
	}

	public void SetDirty()
	{
	}

	public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }
}

public class UIFont : MonoBehaviour
{
}

public static class NGUIText
{
	public enum Alignment { Automatic, Left, Center, Right, Justified }
}

public class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline, Outline8 }

	public Effect effectStyle = Effect.None;
	[SerializeField] string mText = "";

	public string text { get { return mText; } set { mText = value ?? ""; } }
	public int fontSize = 20;
	public int spacingX;
	public int spacingY;
	public NGUIText.Alignment alignment = NGUIText.Alignment.Automatic;

	public Font trueTypeFont { get; set; }

	public Vector2 effectDistance = Vector2.one;
	public Color effectColor = Color.black;
}

public class UISprite : UIWidget
{
	public string spriteName;

	[SerializeField] Object mAtlas;

	public UIAtlas atlas { get { return mAtlas as UIAtlas; } set { mAtlas = value; } }

	float mFillAmount = 1f;

	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}

	/// <summary>The atlas entry of spriteName; null without an atlas or when the atlas lacks it.</summary>
	public UISpriteData GetAtlasSprite()
	{
		return atlas != null ? atlas.GetSprite(spriteName) : null;
	}
}

public class UITexture : UIWidget
{
	public Texture mainTexture;

	/// <summary>The draw call of the texture's material; a plain holder of material values here.</summary>
	public UIDrawCall drawCall = new UIDrawCall();

	[SerializeField] Rect mRect = new Rect(0f, 0f, 1f, 1f);

	public Rect uvRect { get { return mRect; } set { mRect = value; } }

	public Shader shader;
}

public class UIDrawCall
{
	public Material dynamicMaterial = new Material();
}

public class UIPanel : UIRect
{
	/// <summary>
	/// Never filled in this stub; NGUI adds each panel as it is enabled.
	/// </summary>
	public static readonly List<UIPanel> list = new List<UIPanel>();

	public int depth;

	/// <summary>The clipped view's size; the host or a test may set it.</summary>
	internal Vector2 viewSize = new Vector2(640f, 960f);

	/// <summary>
	/// A settable fixed value here, unlike NGUI, which derives it from the clip region or the
	/// screen.
	/// </summary>
	public Vector2 GetViewSize()
	{
		return viewSize;
	}

	public Vector2 clipOffset { get; set; }
}

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 1136;
	public int manualWidth = 640;
	public bool fitWidth;
	public bool fitHeight = true;
}

public class UIProgressBar : UIWidget
{
	[SerializeField] float mValue;

	public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}

public class UISlider : UIProgressBar
{
}
