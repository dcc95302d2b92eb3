/*
 * Configures, animates and dismisses a scripted popup built from NGUI widgets under a child named
 * ScriptPopupPanel. A caller picks a size and button layout through one of the Set*Popup methods,
 * then tunes text and buttons. CalcPopup pushes that stored state onto labels, sprites and the
 * button area, and ShowPopUp starts the opening animation. Update drives that animation from
 * rotTimer and eState: a rotation for most sizes, a slide for AutoSmall. It also auto-hides
 * AutoSmall popups after a delay. Button handlers raise OnButton and, when autoClose is set,
 * HidePopUp runs the close callbacks and destroys the object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Because of this attribute, Awake and Update also run outside play mode.
/// </summary>
[ExecuteInEditMode]
public class ScriptPopupController : MonoBehaviour
{
	/// <summary>
	/// The size picks the animation: AutoSmall slides the panel by position, and every other size
	/// rotates it. WebView also raises openWebView and closeWebView.
	/// </summary>
	public enum ScriptPopupSize
	{
		Large,
		Middle,
		Small,
		All,
		AutoSmall,
		WebView
	}

	/// <summary>
	/// Each value's ordinal indexes COLOR_MAP, so the order here must match that array.
	/// </summary>
	public enum TextColor
	{
		Black,
		White,
		Positive,
		Negative
	}

	/// <summary>
	/// Each value's ordinal indexes the layouts array built in CalcPopup, so the order here must
	/// match the ButtonArea child list there.
	/// </summary>
	public enum ButtonLayout
	{
		None,
		All,
		OK,
		YesNo,
		Small_2,
		Middle_1,
		Middle_2,
		Middle_3,
		Middle_4,
		Large_1,
		Large_2,
		Large_3
	}

	/// <summary>
	/// CalcPopup adds one to the ordinal, so Positive becomes 6 and Negative becomes 7. Those are
	/// the two values that swap the button sprite.
	/// </summary>
	public enum ButtonStyle
	{
		DarkPink,
		LightPink,
		Black,
		Gold,
		White,
		Positive,
		Negative
	}

	public enum PopupBG
	{
		NO_BOADER,
		BOADER
	}

	/// <summary>
	/// None means idle. Open means the opening animation is running, and it makes both ShowPopUp
	/// and HidePopUp return early.
	/// </summary>
	private enum EState
	{
		None,
		Open,
		Close
	}

	/// <summary>
	/// Indexed by EScriptPopupFont ordinal in CalcPopup, so it needs an entry for every font type a
	/// button uses.
	/// </summary>
	public UIFont[] uiFont;

	/// <summary>
	/// Multicast delegate that CloseCallBack invokes once and then clears.
	/// </summary>
	public Action OnClose;

	/// <summary>
	/// Set by SetPopup. It chooses the animation kind in Update and the per-size layout branches in
	/// CalcPopup.
	/// </summary>
	private ScriptPopupController.ScriptPopupSize size;

	private bool showIcon = true;

	private bool showCloseButton = true;

	private bool autoClose = true;

	private ScriptPopupController.TextColor titleColor;

	private string titleText = "Title";

	private int button1Size = 26;

	private string button1Text;

	private ScriptPopupController.TextColor button1Color;

	private ScriptPopupController.ButtonStyle button1Style;

	private EScriptPopupFont button1FontType;

	private int button2Size = 26;

	private string button2Text;

	private ScriptPopupController.TextColor button2Color;

	private ScriptPopupController.ButtonStyle button2Style = ScriptPopupController.ButtonStyle.Black;

	private EScriptPopupFont button2FontType;

	private int button3Size = 26;

	private string button3Text;

	private ScriptPopupController.TextColor button3Color;

	private ScriptPopupController.ButtonStyle button3Style = ScriptPopupController.ButtonStyle.Black;

	private EScriptPopupFont button3FontType;

	private int button4Size = 26;

	private string button4Text;

	private ScriptPopupController.TextColor button4Color;

	private ScriptPopupController.ButtonStyle button4Style = ScriptPopupController.ButtonStyle.Black;

	private EScriptPopupFont button4FontType;

	private EScriptPopupFont titleFontType;

	private int titleFontSize = 34;

	private int titleSpaceX;

	private int titleSpaceY;

	private NGUIText.Alignment titleAlignment = NGUIText.Alignment.Center;

	private ScriptPopupController.TextColor bodyColor;

	[Multiline]
	private string bodyText;

	private EScriptPopupFont bodyFontType;

	private int bodyFontSize = 26;

	private int bodySpaceX;

	private int bodySpaceY;

	private int topAnchorOffset = -139;

	private int bottomAnchor = -173;

	private NGUIText.Alignment bodyAlignment = NGUIText.Alignment.Center;

	private int bodyTopAnchorOffset;

	private int bodyBottomAnchor;

	private ScriptPopupController.ButtonLayout buttons;

	private ButtonActionManager.SoundType button1SE;

	private ButtonActionManager.SoundType button2SE;

	private ButtonActionManager.SoundType button3SE;

	private ButtonActionManager.SoundType button4SE;

	private ScriptPopupController.PopupBG popupBG;

	/// <summary>
	/// Holds one entry per TextColor value in enum order, so adding a TextColor needs a matching
	/// color here.
	/// </summary>
	private readonly Color[] COLOR_MAP = new Color[]
	{
		new Color(0f, 0f, 0f, 1f),
		new Color(1f, 1f, 1f, 1f),
		new Color(0.886f, 0f, 0.396f, 1f),
		new Color(0f, 0.267f, 0.705f, 1f)
	};

	/// <summary>
	/// Found by SetPopup. All animation and layout work goes through this child, so it must be set
	/// before ShowPopUp, HidePopUp or CalcPopup does anything useful.
	/// </summary>
	private GameObject panel;

	/// <summary>
	/// The time ShowPopUp started an AutoSmall popup. Zero means the auto-hide countdown is not
	/// running.
	/// </summary>
	private float autoShowTimer;

	/// <summary>
	/// Seconds from ShowPopUp until an AutoSmall popup hides itself. This includes the slide-in.
	/// </summary>
	private float autoShowTime = 3f;

	/// <summary>
	/// AutoSmall slides from 125 units above its rest position down to that rest position.
	/// </summary>
	private Vector3 fromPos = new Vector3(0f, 125f, 0f);

	private Vector3 toPos = new Vector3(0f, 0f, 0f);

	public GameObject scriptBlock;

	/// <summary>
	/// Other sizes turn from 90 degrees about Y, edge-on, back to facing forward.
	/// </summary>
	private Vector3 fromRot = new Vector3(0f, 90f, 0f);

	private Vector3 toRot = new Vector3(0f, 0f, 0f);

	private float rotTime = 0.3f;

	/// <summary>
	/// float.MinValue is the sentinel for no animation running. Any other value is the start time
	/// of the current animation.
	/// </summary>
	private float rotTimer = float.MinValue;

	private ScriptPopupController.EState eState;

	/// <summary>
	/// Every BoxCollider under this object, inactive ones included, cached once by SetCollider.
	/// </summary>
	private BoxCollider[] listBoxCollider;

	private bool unscaledTime;

	public ButtonActionManager.SoundType seType;

	private Texture2D allPopupTex;

	public event ScriptPopupButtonHandler OnButton;

	public event Action openWebView;

	public event Action closeWebView;

	private void Awake()
	{
		this.SetCollider();
	}

	private void Start()
	{
	}

	/// <summary>
	/// While rotTimer holds a start time, this advances the animation. For AutoSmall it then counts
	/// down the auto-hide once the popup is idle.
	/// </summary>
	private void Update()
	{
		if (this.rotTimer != float.MinValue)
		{
			if (this.eState != ScriptPopupController.EState.None)
			{
				Vector3 a = this.fromRot;
				Vector3 b = this.toRot;
				// AutoSmall uses the same interpolation, but applied to position instead of
				// rotation.
				if (this.size == ScriptPopupController.ScriptPopupSize.AutoSmall)
				{
					a = this.fromPos;
					b = this.toPos;
				}
				// Closing plays the same path in reverse, from the end value back to the start.
				if (this.eState == ScriptPopupController.EState.Close)
				{
					a = this.toRot;
					b = this.fromRot;
					if (this.size == ScriptPopupController.ScriptPopupSize.AutoSmall)
					{
						a = this.toPos;
						b = this.fromPos;
					}
					if (this.size == ScriptPopupController.ScriptPopupSize.WebView)
					{
						this.closeWebView();
					}
				}
				// Progress is elapsed time over rotTime, clamped to 0..1. For example, 0.15
				// seconds into the 0.3 second animation gives 0.5: a 45 degree Y rotation, or a
				// slide from 125 to 62.5.
				float num = Mathf.Clamp01((this.CurrentTime - this.rotTimer) / this.rotTime);
				Vector3 localEulerAngles = Vector3.Lerp(a, b, num);
				if (this.size == ScriptPopupController.ScriptPopupSize.AutoSmall)
				{
					this.panel.transform.localPosition = localEulerAngles;
				}
				else
				{
					this.panel.transform.localEulerAngles = localEulerAngles;
				}
				// Restoring the sentinel makes later frames skip this block. An open ends in None,
				// which is the only state where HidePopUp and the auto-hide act.
				if (num >= 1f)
				{
					this.rotTimer = float.MinValue;
					if (this.eState == ScriptPopupController.EState.Close)
					{
						this.CloseCallBack();
						UnityEngine.Object.Destroy(base.gameObject);
						return;
					}
					this.eState = ScriptPopupController.EState.None;
					// WebView is told to open again now that the panel has finished turning, in
					// addition to the call in ShowPopUp.
					if (this.size == ScriptPopupController.ScriptPopupSize.WebView)
					{
						this.openWebView();
					}
				}
			}
		}
		// The auto-hide check waits until the open animation ends, but it measures from the time
		// ShowPopUp recorded. With the defaults, an AutoSmall popup therefore hides 3 seconds
		// after showing, not 3.3.
		if (this.size == ScriptPopupController.ScriptPopupSize.AutoSmall)
		{
			if (this.eState == ScriptPopupController.EState.None)
			{
				if (this.autoShowTimer != 0f)
				{
					if (this.CurrentTime - this.autoShowTimer >= this.autoShowTime)
					{
						this.autoShowTimer = 0f;
						this.HidePopUp();
					}
				}
			}
		}
	}

	public ScriptPopupController.TextColor TitleTextColor
	{
		get
		{
			return this.titleColor;
		}
		set
		{
			this.titleColor = value;
		}
	}

	public EScriptPopupFont TitleFontType
	{
		get
		{
			return this.titleFontType;
		}
		set
		{
			this.titleFontType = value;
		}
	}

	public int TitleFontSize
	{
		get
		{
			return this.titleFontSize;
		}
		set
		{
			this.titleFontSize = value;
		}
	}

	public int TitleSpaceX
	{
		get
		{
			return this.titleSpaceX;
		}
		set
		{
			this.titleSpaceX = value;
		}
	}

	public int TitleSpaceY
	{
		get
		{
			return this.titleSpaceY;
		}
		set
		{
			this.titleSpaceY = value;
		}
	}

	public NGUIText.Alignment TitleAlignment
	{
		get
		{
			return this.titleAlignment;
		}
		set
		{
			this.titleAlignment = value;
		}
	}

	public ScriptPopupController.TextColor BodyTextColor
	{
		get
		{
			return this.bodyColor;
		}
		set
		{
			this.bodyColor = value;
		}
	}

	public EScriptPopupFont BodyFontType
	{
		get
		{
			return this.bodyFontType;
		}
		set
		{
			this.bodyFontType = value;
		}
	}

	public int BodyFontSize
	{
		get
		{
			return this.bodyFontSize;
		}
		set
		{
			this.bodyFontSize = value;
		}
	}

	public int BodySpaceX
	{
		get
		{
			return this.bodySpaceX;
		}
		set
		{
			this.bodySpaceX = value;
		}
	}

	public int BodySpaceY
	{
		get
		{
			return this.bodySpaceY;
		}
		set
		{
			this.bodySpaceY = value;
		}
	}

	public NGUIText.Alignment BodyAlignment
	{
		get
		{
			return this.bodyAlignment;
		}
		set
		{
			this.bodyAlignment = value;
		}
	}

	public int TopAnchorOffset
	{
		get
		{
			return this.topAnchorOffset;
		}
		set
		{
			this.topAnchorOffset = value;
		}
	}

	public int BottomAnchor
	{
		get
		{
			return this.bottomAnchor;
		}
		set
		{
			this.bottomAnchor = value;
		}
	}

	public int BodyTopAnchorOffset
	{
		get
		{
			return this.bodyTopAnchorOffset;
		}
		set
		{
			this.bodyTopAnchorOffset = value;
		}
	}

	public int BodyBottomAnchor
	{
		get
		{
			return this.bodyBottomAnchor;
		}
		set
		{
			this.bodyBottomAnchor = value;
		}
	}

	public bool AutoClose
	{
		get
		{
			return this.autoClose;
		}
		set
		{
			this.autoClose = value;
		}
	}

	public bool UnscaledTime
	{
		get
		{
			return this.unscaledTime;
		}
		set
		{
			this.unscaledTime = value;
		}
	}

	/// <summary>
	/// Time.unscaledTime ignores Time.timeScale, so with UnscaledTime set the animations and
	/// auto-hide keep running while the time scale is zero.
	/// </summary>
	public float CurrentTime
	{
		get
		{
			return (!this.unscaledTime) ? Time.time : Time.unscaledTime;
		}
	}

	/// <summary>
	/// Adds to the close callbacks rather than replacing them. Every added callback runs together,
	/// once, when the popup closes.
	/// </summary>
	public void SetCloseEndCallBack(Action CloseCallback)
	{
		this.OnClose = (Action)Delegate.Combine(this.OnClose, CloseCallback);
	}

	public ScriptPopupController.PopupBG PopupBGSprite
	{
		get
		{
			return this.popupBG;
		}
		set
		{
			this.popupBG = value;
		}
	}

	/// <summary>
	/// A null texture is ignored and keeps any earlier one. The stored texture is shown only for
	/// the All size, by the private SetTexture during CalcPopup.
	/// </summary>
	public void SetTexture(Texture2D texture)
	{
		if (texture != null)
		{
			if (this.allPopupTex != null)
			{
				this.allPopupTex = null;
			}
			this.allPopupTex = texture;
		}
	}

	/// <summary>
	/// Index 0 to 3 selects button 1 to 4, and any other index matches no case and changes nothing.
	/// The values take effect on the next CalcPopup.
	/// </summary>
	public void SetButtonParam(int index, string text, ScriptPopupController.ButtonStyle style = ScriptPopupController.ButtonStyle.Black, ScriptPopupController.TextColor color = ScriptPopupController.TextColor.Black, EScriptPopupFont type = EScriptPopupFont.HeiseiMaruGothic, int size = 26, ButtonActionManager.SoundType seType = ButtonActionManager.SoundType.None)
	{
		Utility.ASSERT_MESS(index < 4, "InValidAccess");
		switch (index)
		{
		case 0:
			this.button1Text = text;
			this.button1Color = color;
			this.button1Style = style;
			this.button1FontType = type;
			this.button1Size = size;
			this.button1SE = seType;
			break;
		case 1:
			this.button2Text = text;
			this.button2Color = color;
			this.button2Style = style;
			this.button2FontType = type;
			this.button2Size = size;
			this.button2SE = seType;
			break;
		case 2:
			this.button3Text = text;
			this.button3Color = color;
			this.button3Style = style;
			this.button3FontType = type;
			this.button3Size = size;
			this.button3SE = seType;
			break;
		case 3:
			this.button4Text = text;
			this.button4Color = color;
			this.button4Style = style;
			this.button4FontType = type;
			this.button4Size = size;
			this.button4SE = seType;
			break;
		}
	}

	public void SetLargePopup(bool bShowIcon, bool bCloseBtn, ScriptPopupController.ButtonLayout layOut, string title = "", string body = "")
	{
		this.SetPopup(ScriptPopupController.ScriptPopupSize.Large, bShowIcon, bCloseBtn, layOut, title, body);
	}

	public void SetMiddlePopup(bool bShowIcon, bool bCloseBtn, ScriptPopupController.ButtonLayout layOut, string title = "", string body = "")
	{
		this.SetPopup(ScriptPopupController.ScriptPopupSize.Middle, bShowIcon, bCloseBtn, layOut, title, body);
	}

	public void SetSmallPopup(bool bShowIcon, bool bCloseBtn, ScriptPopupController.ButtonLayout layOut, string title = "", string body = "")
	{
		this.SetPopup(ScriptPopupController.ScriptPopupSize.Small, bShowIcon, bCloseBtn, layOut, title, body);
	}

	public void SetAllPopup(bool bShowIcon, bool bCloseBtn, ScriptPopupController.ButtonLayout layOut, string title = "", string body = "")
	{
		this.SetPopup(ScriptPopupController.ScriptPopupSize.All, bShowIcon, bCloseBtn, layOut, title, body);
	}

	public void SetWebViewPopup(bool bShowIcon, bool bCloseBtn, ScriptPopupController.ButtonLayout layOut, string title = "", string body = "")
	{
		this.SetPopup(ScriptPopupController.ScriptPopupSize.WebView, bShowIcon, bCloseBtn, layOut, title, body);
	}

	public void SetAutoPopup(bool bShowIcon, bool bCloseBtn, ScriptPopupController.ButtonLayout layOut, string title = "", string body = "")
	{
		this.SetPopup(ScriptPopupController.ScriptPopupSize.AutoSmall, bShowIcon, bCloseBtn, layOut, title, body);
	}

	/// <summary>
	/// Resets title and body fonts and sizes to their defaults, so set those properties after
	/// calling a Set*Popup method, not before. It also looks up the panel that the rest of the
	/// class relies on.
	/// </summary>
	private void SetPopup(ScriptPopupController.ScriptPopupSize eSize, bool bShowIcon, bool bCloseBtn, ScriptPopupController.ButtonLayout layOut, string title = "", string body = "")
	{
		this.size = eSize;
		this.showIcon = bShowIcon;
		this.showCloseButton = bCloseBtn;
		this.buttons = layOut;
		this.titleText = title;
		this.bodyText = body;
		this.titleFontType = EScriptPopupFont.HeiseiMaruGothic;
		this.bodyFontType = EScriptPopupFont.HeiseiMaruGothic;
		this.titleFontSize = 34;
		this.bodyFontSize = 26;
		this.panel = base.transform.FindChild("ScriptPopupPanel").gameObject;
		Utility.ASSERT(this.panel != null);
	}

	/// <summary>
	/// Ignored while an animation is running. Non-AutoSmall popups re-enable their colliders so
	/// buttons take input. AutoSmall jumps to fromPos and starts the auto-hide clock.
	/// </summary>
	public void ShowPopUp()
	{
		if (this.eState != ScriptPopupController.EState.None)
		{
			return;
		}
		if (this.size == ScriptPopupController.ScriptPopupSize.AutoSmall)
		{
			this.panel.transform.localPosition = this.fromPos;
			this.autoShowTimer = this.CurrentTime;
		}
		else
		{
			this.SetCollider();
			foreach (BoxCollider boxCollider in this.listBoxCollider)
			{
				boxCollider.enabled = true;
			}
		}
		base.gameObject.SetActive(true);
		this.rotTimer = this.CurrentTime;
		this.eState = ScriptPopupController.EState.Open;
		// WebView fires openWebView immediately and again when the opening animation ends.
		if (this.size == ScriptPopupController.ScriptPopupSize.WebView)
		{
			this.openWebView();
		}
	}

	/// <summary>
	/// Acts only while idle, so a call during the opening animation does nothing. Closing is
	/// immediate: colliders are disabled, close callbacks fire, and the object is destroyed, which
	/// Unity carries out at the end of the frame.
	/// </summary>
	public void HidePopUp()
	{
		if (this.eState != ScriptPopupController.EState.None)
		{
			return;
		}
		if (this.size == ScriptPopupController.ScriptPopupSize.AutoSmall)
		{
			this.panel.transform.localPosition = this.toPos;
		}
		else
		{
			this.SetCollider();
			foreach (BoxCollider boxCollider in this.listBoxCollider)
			{
				boxCollider.enabled = false;
			}
		}
		this.rotTimer = this.CurrentTime;
		if (this.size == ScriptPopupController.ScriptPopupSize.WebView)
		{
			this.closeWebView();
		}
		this.CloseCallBack();
		UnityEngine.Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// Puts the stored texture on AllPopupImage and reveals it. CalcPopup hides that image first,
	/// so it is visible only when a texture was set.
	/// </summary>
	private void SetTexture()
	{
		if (this.allPopupTex != null)
		{
			GameObject gameObject = this.panel.transform.FindChild("AllPopupImage").gameObject;
			UITexture component = gameObject.GetComponent<UITexture>();
			if (component.mainTexture != null)
			{
				component.mainTexture = null;
			}
			component.mainTexture = this.allPopupTex;
			gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Applies all stored settings to the NGUI hierarchy and does nothing until SetPopup has found
	/// the panel. The child lookups assume the panel's child names; a missing child leaves a null
	/// whose member access throws.
	/// </summary>
	public void CalcPopup()
	{
		if (this.panel == null)
		{
			return;
		}
		GameObject popupFrame = this.panel.transform.FindChild("Popup_Sprite/PopupFlame").gameObject;
		UISprite frameSprite = popupFrame.GetComponent<UISprite>();
		GameObject line = this.panel.transform.FindChild("Popup_Sprite/Line").gameObject;
		// The divider line shows only when there is a title.
		line.SetActive(!string.IsNullOrEmpty(this.titleText));
		GameObject allPopupImage = this.panel.transform.FindChild("AllPopupImage").gameObject;
		allPopupImage.SetActive(false);
		switch (this.size)
		{
		case ScriptPopupController.ScriptPopupSize.Large:
			break;
		case ScriptPopupController.ScriptPopupSize.Middle:
			break;
		case ScriptPopupController.ScriptPopupSize.Small:
			break;
		case ScriptPopupController.ScriptPopupSize.All:
			this.SetTexture();
			break;
		// AutoSmall hides the script block and turns off the panel's own collider.
		case ScriptPopupController.ScriptPopupSize.AutoSmall:
			this.scriptBlock.SetActive(false);
			{
				BoxCollider panelCollider = this.panel.GetComponent<BoxCollider>();
				panelCollider.enabled = false;
			}
			break;
		case ScriptPopupController.ScriptPopupSize.WebView:
		{
			// WebView uses a fixed 566 by 874 frame and is excluded from the MakePixelPerfect call
			// that every other size gets below.
			frameSprite.height = 874;
			frameSprite.width = 566;
			Transform popupSprite = this.panel.transform.FindChild("Popup_Sprite");
			popupSprite.transform.localPosition = new Vector3(0f, 50f, 0f);
			break;
		}
		}
		if (this.size != ScriptPopupController.ScriptPopupSize.WebView)
		{
			frameSprite.MakePixelPerfect();
		}
		UILabel titleLabel = this.panel.transform.Find("TitleLabel").GetComponent<UILabel>();
		titleLabel.text = this.titleText;
		titleLabel.color = this.COLOR_MAP[(int)this.titleColor];
		titleLabel.fontSize = this.titleFontSize;
		titleLabel.spacingX = this.TitleSpaceX;
		titleLabel.spacingY = this.TitleSpaceY;
		titleLabel.alignment = this.TitleAlignment;
		UILabel bodyLabel = this.panel.transform.Find("BodyLabel").GetComponent<UILabel>();
		bodyLabel.text = this.bodyText;
		bodyLabel.color = this.COLOR_MAP[(int)this.bodyColor];
		bodyLabel.fontSize = this.bodyFontSize;
		bodyLabel.spacingX = this.BodySpaceX;
		bodyLabel.spacingY = this.BodySpaceY;
		bodyLabel.alignment = this.BodyAlignment;
		bodyLabel.topAnchor.absolute = this.BodyTopAnchorOffset;
		bodyLabel.bottomAnchor.absolute = this.BodyBottomAnchor;
		// AutoSmall overrides whatever BodyTopAnchorOffset and BodyBottomAnchor hold.
		if (this.size == ScriptPopupController.ScriptPopupSize.AutoSmall)
		{
			bodyLabel.topAnchor.absolute = -57;
			bodyLabel.bottomAnchor.absolute = -52;
		}
		GameObject closeButton = this.panel.transform.Find("CloseButton").gameObject;
		closeButton.SetActive(this.showCloseButton);
		// The blocker's UIButton and ButtonActionManager follow showCloseButton, so they are
		// enabled only when the close button is shown.
		if (null != this.scriptBlock)
		{
			UIButton blockerButton = GameUtility.FindChildComponent<UIButton>(this.scriptBlock, "Blocker");
			blockerButton.enabled = this.showCloseButton;
			ButtonActionManager blockerActionManager = GameUtility.FindChildComponent<ButtonActionManager>(this.scriptBlock, "Blocker");
			blockerActionManager.enabled = this.showCloseButton;
		}
		if (this.size == ScriptPopupController.ScriptPopupSize.AutoSmall)
		{
			UISprite closeSprite = closeButton.GetComponent<UISprite>();
			closeSprite.bottomAnchor.absolute = -257;
			closeSprite.topAnchor.absolute = -203;
			closeSprite.leftAnchor.absolute = -70;
			closeSprite.rightAnchor.absolute = -16;
		}
		if (this.size == ScriptPopupController.ScriptPopupSize.All)
		{
			UISprite closeSprite = closeButton.GetComponent<UISprite>();
			closeSprite.bottomAnchor.absolute = -46;
			closeSprite.topAnchor.absolute = 8;
			closeSprite.leftAnchor.absolute = -48;
			closeSprite.rightAnchor.absolute = 6;
		}
		// WebView hides the normal close button and shows its own instead, still governed by
		// showCloseButton.
		if (this.size == ScriptPopupController.ScriptPopupSize.WebView)
		{
			closeButton.SetActive(false);
			GameObject webViewCloseButton = this.panel.transform.FindChild("WebViewCloseButton").gameObject;
			webViewCloseButton.SetActive(this.showCloseButton);
		}
		GameObject buttonArea = this.panel.transform.Find("ButtonArea").gameObject;
		// Activating every child first guarantees that AnchorRef and Labels end up active, because
		// the later loop only deactivates the other children.
		foreach (object obj in buttonArea.transform)
		{
			((Transform)obj).gameObject.SetActive(true);
		}
		// The index order matches ButtonLayout, so layouts[(int)buttons] is the chosen layout. OK
		// maps to the child named OKButton.
		GameObject[] layouts = new GameObject[]
		{
			this.panel.transform.Find("ButtonArea/None").gameObject,
			this.panel.transform.Find("ButtonArea/All").gameObject,
			this.panel.transform.Find("ButtonArea/OKButton").gameObject,
			this.panel.transform.Find("ButtonArea/YesNo").gameObject,
			this.panel.transform.Find("ButtonArea/Small_2").gameObject,
			this.panel.transform.Find("ButtonArea/Middle_1").gameObject,
			this.panel.transform.Find("ButtonArea/Middle_2").gameObject,
			this.panel.transform.Find("ButtonArea/Middle_3").gameObject,
			this.panel.transform.Find("ButtonArea/Middle_4").gameObject,
			this.panel.transform.Find("ButtonArea/Large_1").gameObject,
			this.panel.transform.Find("ButtonArea/Large_2").gameObject,
			this.panel.transform.Find("ButtonArea/Large_3").gameObject
		};
		GameObject[] buttonLabels = new GameObject[]
		{
			this.panel.transform.Find("ButtonArea/Labels/Button_1_Text").gameObject,
			this.panel.transform.Find("ButtonArea/Labels/Button_2_Text").gameObject,
			this.panel.transform.Find("ButtonArea/Labels/Button_3_Text").gameObject,
			this.panel.transform.Find("ButtonArea/Labels/Button_4_Text").gameObject
		};
		string[] buttonTexts = new string[]
		{
			this.button1Text,
			this.button2Text,
			this.button3Text,
			this.button4Text
		};
		Color[] buttonColors = new Color[]
		{
			this.COLOR_MAP[(int)this.button1Color],
			this.COLOR_MAP[(int)this.button2Color],
			this.COLOR_MAP[(int)this.button3Color],
			this.COLOR_MAP[(int)this.button4Color]
		};
		// Adds one to each style ordinal, so Positive (5) becomes 6 and Negative (6) becomes 7,
		// the values tested below.
		int[] buttonStyles = new int[]
		{
			(int)(this.button1Style + 1),
			(int)(this.button2Style + 1),
			(int)(this.button3Style + 1),
			(int)(this.button4Style + 1)
		};
		UIFont[] buttonFonts = new UIFont[]
		{
			this.uiFont[(int)this.button1FontType],
			this.uiFont[(int)this.button2FontType],
			this.uiFont[(int)this.button3FontType],
			this.uiFont[(int)this.button4FontType]
		};
		int[] buttonFontSizes = new int[]
		{
			this.button1Size,
			this.button2Size,
			this.button3Size,
			this.button4Size
		};
		ButtonActionManager.SoundType[] buttonSounds = new ButtonActionManager.SoundType[]
		{
			this.button1SE,
			this.button2SE,
			this.button3SE,
			this.button4SE
		};
		foreach (object obj in buttonArea.transform)
		{
			Transform child = (Transform)obj;
			if (!(child.gameObject.name == "AnchorRef") && !(child.gameObject.name == "Labels"))
			{
				child.gameObject.SetActive(false);
			}
		}
		// After every layout has been hidden, only the selected one is turned back on.
		layouts[(int)this.buttons].SetActive(true);
		int labelCount = 0;
		// Sets how many shared label objects to use. None, All, OK and YesNo fall to the default
		// of zero, so they get no label from this loop.
		switch (this.buttons)
		{
		case ScriptPopupController.ButtonLayout.Middle_1:
		case ScriptPopupController.ButtonLayout.Large_1:
			labelCount = 1;
			break;
		case ScriptPopupController.ButtonLayout.Small_2:
		case ScriptPopupController.ButtonLayout.Middle_2:
		case ScriptPopupController.ButtonLayout.Large_2:
			labelCount = 2;
			break;
		case ScriptPopupController.ButtonLayout.Middle_3:
		case ScriptPopupController.ButtonLayout.Large_3:
			labelCount = 3;
			break;
		case ScriptPopupController.ButtonLayout.Middle_4:
			labelCount = 4;
			break;
		}
		for (int i = 0; i < 4; i++)
		{
			if (i >= labelCount)
			{
				buttonLabels[i].SetActive(false);
			}
			else
			{
				buttonLabels[i].SetActive(true);
				string text = "Button_" + (i + 1).ToString();
				GameObject button = layouts[(int)this.buttons].transform.Find(text).gameObject;
				// The shared label is moved under the layout's Button_N child and anchored to it,
				// so the label follows that button.
				buttonLabels[i].transform.parent = button.transform;
				if (buttonSounds[i] != ButtonActionManager.SoundType.None)
				{
					ButtonActionManager componentInChildren = button.GetComponentInChildren<ButtonActionManager>();
					if (componentInChildren != null)
					{
						componentInChildren.SetPlayButtonSE(buttonSounds[i]);
					}
				}
				UISprite buttonSprite = button.GetComponent<UISprite>();
				int style = buttonStyles[i];
				// Only Positive and Negative replace the sprite. Other styles keep whatever sprite
				// the button already has.
				if (style == 6)
				{
					buttonSprite.spriteName = "button_positive_sliced";
				}
				else if (style == 7)
				{
					buttonSprite.spriteName = "button_negative_sliced";
				}
				UIWidget labelWidget = buttonLabels[i].GetComponent<UIWidget>();
				labelWidget.SetAnchor(button);
				UILabel label = buttonLabels[i].GetComponent<UILabel>();
				label.text = buttonTexts[i];
				label.color = buttonColors[i];
				label.fontSize = buttonFontSizes[i];
			}
		}
		// Runs last, after labels are moved and layouts toggled, because the bounds count only
		// active widgets.
		this.resizeAnchorReference();
	}

	/// <summary>
	/// Caches colliders on the first call only; colliders added later are not picked up.
	/// </summary>
	private void SetCollider()
	{
		if (this.listBoxCollider == null)
		{
			this.listBoxCollider = base.gameObject.GetComponentsInChildren<BoxCollider>(true);
		}
	}

	/// <summary>
	/// Fits AnchorRef around everything active in the button area. A stack walk visits every
	/// descendant. Each active widget other than AnchorRef gets its anchors updated, and its four
	/// side points, in ButtonArea space, grow a min/max box. For example, sides spanning x
	/// -100..100 and y -40..20 give a rect at (-100, -40) sized 200 by 60.
	/// </summary>
	private void resizeAnchorReference()
	{
		GameObject buttonArea = this.panel.transform.Find("ButtonArea").gameObject;
		UIWidget anchorRef = buttonArea.transform.Find("AnchorRef").GetComponent<UIWidget>();
		if (anchorRef == null || buttonArea == null)
		{
			return;
		}
		Vector3 min = new Vector3(float.MaxValue, float.MaxValue, 0f);
		Vector3 max = new Vector3(float.MinValue, float.MinValue, 0f);
		Stack<Transform> stack = new Stack<Transform>();
		stack.Push(buttonArea.transform);
		while (stack.Count > 0)
		{
			Transform node = stack.Pop();
			foreach (object obj in node)
			{
				Transform child = (Transform)obj;
				if (child.gameObject.transform.childCount > 0)
				{
					stack.Push(child.gameObject.transform);
				}
				UIWidget widget = child.GetComponent<UIWidget>();
				if (!(widget == null))
				{
					if (!(widget == anchorRef))
					{
						if (widget.gameObject.activeInHierarchy)
						{
							// Anchors are refreshed first so the sides reflect the layout just
							// applied.
							widget.ResetAndUpdateAnchors();
							Vector3[] sides = widget.GetSides(buttonArea.transform);
							for (int i = 0; i < 4; i++)
							{
								min.x = Mathf.Min(min.x, sides[i].x);
								min.y = Mathf.Min(min.y, sides[i].y);
								max.x = Mathf.Max(max.x, sides[i].x);
								max.y = Mathf.Max(max.y, sides[i].y);
							}
						}
					}
				}
			}
		}
		anchorRef.SetRect(min.x, min.y, max.x - min.x, max.y - min.y);
	}

	/// <summary>
	/// Each of these handlers reports its button to OnButton, then closes if autoClose is set.
	/// </summary>
	public void OnBtnClose()
	{
		if (this.OnButton != null)
		{
			this.OnButton(ScriptPopupButton.Close);
		}
		this.AutoClosePopup();
	}

	public void OnBtnOK()
	{
		if (this.OnButton != null)
		{
			this.OnButton(ScriptPopupButton.Ok);
		}
		this.AutoClosePopup();
	}

	public void OnBtnYes()
	{
		if (this.OnButton != null)
		{
			this.OnButton(ScriptPopupButton.Yes);
		}
		this.AutoClosePopup();
	}

	public void OnBtnNo()
	{
		if (this.OnButton != null)
		{
			this.OnButton(ScriptPopupButton.No);
		}
		this.AutoClosePopup();
	}

	public void OnBtn1()
	{
		if (this.OnButton != null)
		{
			this.OnButton(ScriptPopupButton.Button_1);
		}
		this.AutoClosePopup();
	}

	public void OnBtn2()
	{
		if (this.OnButton != null)
		{
			this.OnButton(ScriptPopupButton.Button_2);
		}
		this.AutoClosePopup();
	}

	public void OnBtn3()
	{
		if (this.OnButton != null)
		{
			this.OnButton(ScriptPopupButton.Button_3);
		}
		this.AutoClosePopup();
	}

	/// <summary>
	/// Reports All but never closes, regardless of autoClose.
	/// </summary>
	public void OnBtnAll()
	{
		if (this.OnButton != null)
		{
			this.OnButton(ScriptPopupButton.All);
		}
	}

	private void AutoClosePopup()
	{
		if (this.autoClose)
		{
			this.HidePopUp();
		}
	}

	/// <summary>
	/// Cleared after invoking, so a second close cannot run the same callbacks again.
	/// </summary>
	private void CloseCallBack()
	{
		if (this.OnClose != null)
		{
			this.OnClose();
			this.OnClose = null;
		}
	}
}
