using System;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class ScriptPopupController : MonoBehaviour
{
	public enum ScriptPopupSize
	{
		Large,
		Middle,
		Small,
		All,
		AutoSmall,
		WebView
	}

	public enum TextColor
	{
		Black,
		White,
		Positive,
		Negative
	}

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

	private enum EState
	{
		None,
		Open,
		Close
	}

	public UIFont[] uiFont;

	public Action OnClose;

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

	private readonly Color[] COLOR_MAP = new Color[]
	{
		new Color(0f, 0f, 0f, 1f),
		new Color(1f, 1f, 1f, 1f),
		new Color(0.886f, 0f, 0.396f, 1f),
		new Color(0f, 0.267f, 0.705f, 1f)
	};

	private GameObject panel;

	private float autoShowTimer;

	private float autoShowTime = 3f;

	private Vector3 fromPos = new Vector3(0f, 125f, 0f);

	private Vector3 toPos = new Vector3(0f, 0f, 0f);

	public GameObject scriptBlock;

	private Vector3 fromRot = new Vector3(0f, 90f, 0f);

	private Vector3 toRot = new Vector3(0f, 0f, 0f);

	private float rotTime = 0.3f;

	private float rotTimer = float.MinValue;

	private ScriptPopupController.EState eState;

	private BoxCollider[] listBoxCollider;

	private bool unscaledTime;

	public ButtonActionManager.SoundType seType;

	private Texture2D allPopupTex;

	public event ScriptPopupButtonHandler OnButton;

	public event Action openWebView;

	public event Action closeWebView;

	private void Awake()
	{
		// Colliders are cached here, including inactive ones, so Show and Hide can toggle them
		// all.
		this.SetCollider();
	}

	private void Start()
	{
	}

	private void Update()
	{
		// rotTimer holds -float.MaxValue when no open or close animation is running. Any other
		// value is the start time of the current animation.
		if (this.rotTimer != float.MinValue)
		{
			if (this.eState != ScriptPopupController.EState.None)
			{
				Vector3 a = this.fromRot;
				Vector3 b = this.toRot;
				// AutoSmall slides the panel by position between fromPos and toPos instead of
				// rotating it. Close swaps the endpoints so it plays the open motion in reverse.
				if (this.size == ScriptPopupController.ScriptPopupSize.AutoSmall)
				{
					a = this.fromPos;
					b = this.toPos;
				}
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
				// This is the fraction of rotTime elapsed, clamped to 0–1. With rotTime 0.3, 0.15
				// s in gives 0.5: a 45° Y rotation, or y = 62.5 for AutoSmall.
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
				if (num >= 1f)
				{
					this.rotTimer = float.MinValue;
					// On a finished close, the close callback runs before Destroy. The return
					// skips the rest of Update on an object that is being destroyed.
					if (this.eState == ScriptPopupController.EState.Close)
					{
						this.CloseCallBack();
						UnityEngine.Object.Destroy(base.gameObject);
						return;
					}
					this.eState = ScriptPopupController.EState.None;
					if (this.size == ScriptPopupController.ScriptPopupSize.WebView)
					{
						this.openWebView();
					}
				}
			}
		}
		if (this.size == ScriptPopupController.ScriptPopupSize.AutoSmall)
		{
			if (this.eState == ScriptPopupController.EState.None)
			{
				// A zero autoShowTimer means auto-hide is not armed. It is reset to zero before
				// HidePopUp, so the hide fires only once.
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

	public float CurrentTime
	{
		get
		{
			// Unscaled time keeps animation and auto-hide moving while Time.timeScale is 0.
			return (!this.unscaledTime) ? Time.time : Time.unscaledTime;
		}
	}

	public void SetCloseEndCallBack(Action CloseCallback)
	{
		// Callbacks accumulate rather than replace each other. CloseCallBack clears them all after
		// one invocation.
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

	public void SetTexture(Texture2D texture)
	{
		// A null texture is ignored and the previous one is kept. Only the reference is stored;
		// the popup image is assigned in CalcPopup.
		if (texture != null)
		{
			if (this.allPopupTex != null)
			{
				this.allPopupTex = null;
			}
			this.allPopupTex = texture;
		}
	}

	public void SetButtonParam(int index, string text, ScriptPopupController.ButtonStyle style = ScriptPopupController.ButtonStyle.Black, ScriptPopupController.TextColor color = ScriptPopupController.TextColor.Black, EScriptPopupFont type = EScriptPopupFont.HeiseiMaruGothic, int size = 26, ButtonActionManager.SoundType seType = ButtonActionManager.SoundType.None)
	{
		// Indices outside 0–3 match no case below and change nothing.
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

	private void SetPopup(ScriptPopupController.ScriptPopupSize eSize, bool bShowIcon, bool bCloseBtn, ScriptPopupController.ButtonLayout layOut, string title = "", string body = "")
	{
		this.size = eSize;
		this.showIcon = bShowIcon;
		this.showCloseButton = bCloseBtn;
		this.buttons = layOut;
		this.titleText = title;
		this.bodyText = body;
		// Font types and sizes are reset to defaults here, so the font setters must be called
		// after a Set*Popup call. Colours, spacing and anchors are not reset.
		this.titleFontType = EScriptPopupFont.HeiseiMaruGothic;
		this.bodyFontType = EScriptPopupFont.HeiseiMaruGothic;
		this.titleFontSize = 34;
		this.bodyFontSize = 26;
		this.panel = base.transform.FindChild("ScriptPopupPanel").gameObject;
		Utility.ASSERT(this.panel != null);
	}

	public void ShowPopUp()
	{
		// Requests are ignored while an open or close animation is in progress.
		if (this.eState != ScriptPopupController.EState.None)
		{
			return;
		}
		if (this.size == ScriptPopupController.ScriptPopupSize.AutoSmall)
		{
			// AutoSmall starts 125 units above its resting place and arms the auto-hide clock.
			// Other sizes turn every cached collider on.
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
		if (this.size == ScriptPopupController.ScriptPopupSize.WebView)
		{
			this.openWebView();
		}
	}

	/// <summary>
	/// The object is destroyed at once, after the web view is closed and the close callbacks have
	/// run.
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
				// Colliders are switched off so the popup takes no further clicks before it is
				// destroyed.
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

	public void CalcPopup()
	{
		// Nothing is laid out until a Set*Popup call has found the panel.
		if (this.panel == null)
		{
			return;
		}
		GameObject gameObject = this.panel.transform.FindChild("Popup_Sprite/PopupFlame").gameObject;
		UISprite component = gameObject.GetComponent<UISprite>();
		GameObject gameObject2 = this.panel.transform.FindChild("Popup_Sprite/Line").gameObject;
		// The divider line under the title is shown only when there is a title.
		gameObject2.SetActive(!string.IsNullOrEmpty(this.titleText));
		GameObject gameObject3 = this.panel.transform.FindChild("AllPopupImage").gameObject;
		// The image is hidden for every size and shown again only for All, and only when a texture
		// is set.
		gameObject3.SetActive(false);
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
		case ScriptPopupController.ScriptPopupSize.AutoSmall:
			this.scriptBlock.SetActive(false);
			{
				BoxCollider component2 = this.panel.GetComponent<BoxCollider>();
				component2.enabled = false;
			}
			break;
		case ScriptPopupController.ScriptPopupSize.WebView:
		{
			// WebView uses a fixed 566×874 frame. MakePixelPerfect is skipped for it because it
			// would resize the sprite.
			component.height = 874;
			component.width = 566;
			Transform transform = this.panel.transform.FindChild("Popup_Sprite");
			transform.transform.localPosition = new Vector3(0f, 50f, 0f);
			break;
		}
		}
		if (this.size != ScriptPopupController.ScriptPopupSize.WebView)
		{
			component.MakePixelPerfect();
		}
		UILabel component3 = this.panel.transform.Find("TitleLabel").GetComponent<UILabel>();
		component3.text = this.titleText;
		// COLOR_MAP is indexed by TextColor, so its entries must stay in the enum's order: Black,
		// White, Positive, Negative.
		component3.color = this.COLOR_MAP[(int)this.titleColor];
		component3.fontSize = this.titleFontSize;
		component3.spacingX = this.TitleSpaceX;
		component3.spacingY = this.TitleSpaceY;
		component3.alignment = this.TitleAlignment;
		UILabel component4 = this.panel.transform.Find("BodyLabel").GetComponent<UILabel>();
		component4.text = this.bodyText;
		component4.color = this.COLOR_MAP[(int)this.bodyColor];
		component4.fontSize = this.bodyFontSize;
		component4.spacingX = this.BodySpaceX;
		component4.spacingY = this.BodySpaceY;
		component4.alignment = this.BodyAlignment;
		component4.topAnchor.absolute = this.BodyTopAnchorOffset;
		component4.bottomAnchor.absolute = this.BodyBottomAnchor;
		if (this.size == ScriptPopupController.ScriptPopupSize.AutoSmall)
		{
			// AutoSmall overrides the body anchor offsets set just above.
			component4.topAnchor.absolute = -57;
			component4.bottomAnchor.absolute = -52;
		}
		GameObject gameObject4 = this.panel.transform.Find("CloseButton").gameObject;
		gameObject4.SetActive(this.showCloseButton);
		if (null != this.scriptBlock)
		{
			UIButton component5 = GameUtility.FindChildComponent<UIButton>(this.scriptBlock, "Blocker");
			// The blocker behind the popup responds to clicks only when the close button is shown.
			component5.enabled = this.showCloseButton;
			ButtonActionManager component6 = GameUtility.FindChildComponent<ButtonActionManager>(this.scriptBlock, "Blocker");
			component6.enabled = this.showCloseButton;
		}
		if (this.size == ScriptPopupController.ScriptPopupSize.AutoSmall)
		{
			UISprite component7 = gameObject4.GetComponent<UISprite>();
			component7.bottomAnchor.absolute = -257;
			component7.topAnchor.absolute = -203;
			component7.leftAnchor.absolute = -70;
			component7.rightAnchor.absolute = -16;
		}
		if (this.size == ScriptPopupController.ScriptPopupSize.All)
		{
			UISprite component8 = gameObject4.GetComponent<UISprite>();
			component8.bottomAnchor.absolute = -46;
			component8.topAnchor.absolute = 8;
			component8.leftAnchor.absolute = -48;
			component8.rightAnchor.absolute = 6;
		}
		if (this.size == ScriptPopupController.ScriptPopupSize.WebView)
		{
			gameObject4.SetActive(false);
			GameObject gameObject5 = this.panel.transform.FindChild("WebViewCloseButton").gameObject;
			gameObject5.SetActive(this.showCloseButton);
		}
		GameObject gameObject6 = this.panel.transform.Find("ButtonArea").gameObject;
		foreach (object obj in gameObject6.transform)
		{
			((Transform)obj).gameObject.SetActive(true);
		}
		// This array is indexed by ButtonLayout, so its entries must stay in the enum's order.
		GameObject[] array = new GameObject[]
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
		GameObject[] array2 = new GameObject[]
		{
			this.panel.transform.Find("ButtonArea/Labels/Button_1_Text").gameObject,
			this.panel.transform.Find("ButtonArea/Labels/Button_2_Text").gameObject,
			this.panel.transform.Find("ButtonArea/Labels/Button_3_Text").gameObject,
			this.panel.transform.Find("ButtonArea/Labels/Button_4_Text").gameObject
		};
		string[] array3 = new string[]
		{
			this.button1Text,
			this.button2Text,
			this.button3Text,
			this.button4Text
		};
		Color[] array4 = new Color[]
		{
			this.COLOR_MAP[(int)this.button1Color],
			this.COLOR_MAP[(int)this.button2Color],
			this.COLOR_MAP[(int)this.button3Color],
			this.COLOR_MAP[(int)this.button4Color]
		};
		// Style plus one gives 1 to 7 for DarkPink through Negative, so the values 6 and 7 tested
		// below mean Positive and Negative.
		int[] array5 = new int[]
		{
			(int)(this.button1Style + 1),
			(int)(this.button2Style + 1),
			(int)(this.button3Style + 1),
			(int)(this.button4Style + 1)
		};
		// The font is looked up for all four buttons, including hidden ones, so uiFont needs an
		// entry for every font type assigned.
		UIFont[] array6 = new UIFont[]
		{
			this.uiFont[(int)this.button1FontType],
			this.uiFont[(int)this.button2FontType],
			this.uiFont[(int)this.button3FontType],
			this.uiFont[(int)this.button4FontType]
		};
		int[] array7 = new int[]
		{
			this.button1Size,
			this.button2Size,
			this.button3Size,
			this.button4Size
		};
		ButtonActionManager.SoundType[] array8 = new ButtonActionManager.SoundType[]
		{
			this.button1SE,
			this.button2SE,
			this.button3SE,
			this.button4SE
		};
		// Every child except the anchor reference and the shared labels is hidden, so only the
		// chosen layout shows.
		foreach (object obj2 in gameObject6.transform)
		{
			Transform transform2 = (Transform)obj2;
			if (!(transform2.gameObject.name == "AnchorRef") && !(transform2.gameObject.name == "Labels"))
			{
				transform2.gameObject.SetActive(false);
			}
		}
		array[(int)this.buttons].SetActive(true);
		int num = 0;
		// This is the number of numbered labels to show. None, All, OK and YesNo get 0 and keep
		// only their own prefab buttons.
		switch (this.buttons)
		{
		case ScriptPopupController.ButtonLayout.Middle_1:
		case ScriptPopupController.ButtonLayout.Large_1:
			num = 1;
			break;
		case ScriptPopupController.ButtonLayout.Small_2:
		case ScriptPopupController.ButtonLayout.Middle_2:
		case ScriptPopupController.ButtonLayout.Large_2:
			num = 2;
			break;
		case ScriptPopupController.ButtonLayout.Middle_3:
		case ScriptPopupController.ButtonLayout.Large_3:
			num = 3;
			break;
		case ScriptPopupController.ButtonLayout.Middle_4:
			num = 4;
			break;
		}
		for (int i = 0; i < 4; i++)
		{
			if (i >= num)
			{
				array2[i].SetActive(false);
			}
			else
			{
				array2[i].SetActive(true);
				string text = "Button_" + (i + 1).ToString();
				GameObject gameObject7 = array[(int)this.buttons].transform.Find(text).gameObject;
				// The shared label is moved under the layout's 1-based Button_N child and anchored
				// to it, so it follows that button's placement.
				array2[i].transform.parent = gameObject7.transform;
				// With SoundType.None the button keeps its prefab sound.
				if (array8[i] != ButtonActionManager.SoundType.None)
				{
					ButtonActionManager componentInChildren = gameObject7.GetComponentInChildren<ButtonActionManager>();
					if (componentInChildren != null)
					{
						componentInChildren.SetPlayButtonSE(array8[i]);
					}
				}
				UISprite component9 = gameObject7.GetComponent<UISprite>();
				int num2 = array5[i];
				// Only Positive and Negative swap the sprite. Every other style keeps whatever
				// sprite the layout prefab already has.
				if (num2 == 6)
				{
					component9.spriteName = "button_positive_sliced";
				}
				else if (num2 == 7)
				{
					component9.spriteName = "button_negative_sliced";
				}
				UIWidget component10 = array2[i].GetComponent<UIWidget>();
				component10.SetAnchor(gameObject7);
				UILabel component11 = array2[i].GetComponent<UILabel>();
				component11.text = array3[i];
				component11.color = array4[i];
				component11.fontSize = array7[i];
			}
		}
		this.resizeAnchorReference();
	}

	private void SetCollider()
	{
		// The list is built only once. Colliders added afterwards are not toggled.
		if (this.listBoxCollider == null)
		{
			this.listBoxCollider = base.gameObject.GetComponentsInChildren<BoxCollider>(true);
		}
	}

	/// <summary>
	/// This fits AnchorRef around every active widget under ButtonArea, measured in ButtonArea's
	/// space. For example, sides spanning x −100..100 and y −30..30 give SetRect(−100, −30, 200,
	/// 60).
	/// </summary>
	private void resizeAnchorReference()
	{
		GameObject gameObject = this.panel.transform.Find("ButtonArea").gameObject;
		UIWidget component = gameObject.transform.Find("AnchorRef").GetComponent<UIWidget>();
		if (component == null || gameObject == null)
		{
			return;
		}
		Vector3 vector = new Vector3(float.MaxValue, float.MaxValue, 0f);
		Vector3 vector2 = new Vector3(float.MinValue, float.MinValue, 0f);
		// This is a depth-first walk with an explicit stack, so nested buttons and the reparented
		// labels are included.
		Stack<Transform> stack = new Stack<Transform>();
		stack.Push(gameObject.transform);
		while (stack.Count > 0)
		{
			Transform transform = stack.Pop();
			foreach (object obj in transform)
			{
				Transform transform2 = (Transform)obj;
				if (transform2.gameObject.transform.childCount > 0)
				{
					stack.Push(transform2.gameObject.transform);
				}
				UIWidget component2 = transform2.GetComponent<UIWidget>();
				if (!(component2 == null))
				{
					// AnchorRef itself is excluded so its old size cannot widen the new bounds.
					if (!(component2 == component))
					{
						if (component2.gameObject.activeInHierarchy)
						{
							// Anchors are refreshed first so the sides reflect the label
							// reparenting done in CalcPopup.
							component2.ResetAndUpdateAnchors();
							Vector3[] sides = component2.GetSides(gameObject.transform);
							for (int i = 0; i < 4; i++)
							{
								vector.x = Mathf.Min(vector.x, sides[i].x);
								vector.y = Mathf.Min(vector.y, sides[i].y);
								vector2.x = Mathf.Max(vector2.x, sides[i].x);
								vector2.y = Mathf.Max(vector2.y, sides[i].y);
							}
						}
					}
				}
			}
		}
		component.SetRect(vector.x, vector.y, vector2.x - vector.x, vector2.y - vector.y);
	}

	public void OnBtnClose()
	{
		// Listeners are told before any auto-close, while the popup still exists. With AutoClose
		// false the popup stays open.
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
	/// Unlike the other buttons, All never closes the popup.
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

	private void CloseCallBack()
	{
		if (this.OnClose != null)
		{
			this.OnClose();
			// The callbacks are cleared so a second close invokes nothing.
			this.OnClose = null;
		}
	}
}
