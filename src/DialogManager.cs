/*
 * Declares popup font and button enums, plus delegates taking either a pressed button or a link
 * path with an argument dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

public enum EScriptPopupFont
{
	HeiseiMaruGothic,

	Meiryo,

	MeiryoB
};

public enum ScriptPopupButton
{
	None,

	All,

	Ok,

	Close,

	Yes,

	No,

	Button_1,

	Button_2,

	Button_3,
}

public delegate void ScriptPopupButtonHandler(ScriptPopupButton button);

public delegate void WebViewLinkHandler(string path, Dictionary<string, string> arguments);
