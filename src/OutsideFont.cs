/// <summary>
/// Outside font.UILabelにアタッチすると、そのLabelのフォントが切り替わる.
/// </summary>
using UnityEngine;

public class OutsideFont : MonoBehaviour
{
    public enum fontType
    {
        type_bold,
        type_gokubuto,
    }
    public fontType _fontType = fontType.type_bold;

    /// <summary>
    /// Picks the font path from _fontType, keeping the heavy gothic path as the default.
    /// </summary>
    void Start () {
        //戦闘のフォントを切り替える
        string path = "PartsPrefabs/Direction/DFG-TokuButoGothic-W10";
        if(_fontType == fontType.type_bold)
        {
            path = "PartsPrefabs/Direction/meiryob";
        }
        else if(_fontType == fontType.type_gokubuto)
        {
            path = "PartsPrefabs/Direction/DFG-TokuButoGothic-W10";
        }
        // The font is set on the UILabel of this same object, so this component must sit on a
        // label.
        Font font = Resources.Load(path) as Font;
        UILabel _Label = this.GetComponent<UILabel>();
		_Label.trueTypeFont = font;
	}
}
