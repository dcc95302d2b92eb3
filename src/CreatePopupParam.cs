/*
 * Holds the settings a script popup is built from: title and body text with their color, font,
 * size, spacing and alignment, the background style, button and close callbacks, and layout values
 * for panel depth and anchors.
 */
using System;

/// <summary>
/// ScriptPopupの設定引数
/// </summary>
public class CreatePopupParam
{
	public CreatePopupParam( )
	{
		// Every field gets a value here, so callers override only what they change; text starts as
		// empty strings and callbacks as null, with a centered white title at size 34 over a body
		// at size 26.
		name = "popup";
		title = string.Empty;
		titleColor = ScriptPopupController.TextColor.White;
		titleFont = EScriptPopupFont.MeiryoB;
		titleFontSize = 34;
		titleAlignment = NGUIText.Alignment.Center;
		bg = ScriptPopupController.PopupBG.NO_BOADER;
		body = string.Empty;
		bodyColor = ScriptPopupController.TextColor.White;
		bodyFont = EScriptPopupFont.Meiryo;
		bodyFontSize = 26;
		bodyAlignment = NGUIText.Alignment.Center;
		callback = null;
		showIcon = false;
		closeBtn = false;
		closeEndCallBack = null;
		panelDepth = -1;
		titleSpaceX = 0;
		titleSpaceY = 0;
		bodySpaceX = 0;
		bodySpaceY = 0;
		topAnchorOffset = -139;
		bottomAnchor = -173;
		bodyTopAnchorOffset = 0;
		bodyBottomAnchor = 0;
	}

	public string name;
	public string title;
	public ScriptPopupController.TextColor titleColor;
	public EScriptPopupFont titleFont;
	public int titleFontSize;
	public int titleSpaceX;
	public int titleSpaceY;
	public NGUIText.Alignment titleAlignment;

	public ScriptPopupController.PopupBG bg;
	public string body;
	public ScriptPopupController.TextColor bodyColor;
	public EScriptPopupFont bodyFont;
	public int bodyFontSize;
	public int bodySpaceX;
	public int bodySpaceY;
	public NGUIText.Alignment bodyAlignment;

	public ScriptPopupButtonHandler callback;

	/// <summary>
	/// 内部設定
	/// </summary>
	public bool showIcon;
	public bool closeBtn;
	public System.Action closeEndCallBack;
	public int panelDepth;
	public int topAnchorOffset;
	public int bottomAnchor;
	public int bodyTopAnchorOffset;
	public int bodyBottomAnchor;
}
