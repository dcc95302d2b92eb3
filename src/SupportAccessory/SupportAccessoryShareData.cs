using System.Collections.Generic;
using DataHolder;

namespace SupportAccessory
{
/// <summary>
/// サポートアクセサリー機能のパネルとポップアップが共有するデータ
/// </summary>
public class SupportAccessoryShareData
{
	private static SupportAccessoryShareData instance;

	public static SupportAccessoryShareData Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new SupportAccessoryShareData();
			}
			return instance;
		}
	}

	public CardDataHolder cardDataHolder;

	public AccessoryDataHolder accessoryDataHolder;

	/// <summary>
	/// アクセサリーをセットするカード。選んでいなければnull
	/// </summary>
	public CardEntity cardData;

	/// <summary>
	/// 選択中のアクセサリー
	/// </summary>
	public AccessoryEntity accessoryData;

	/// <summary>
	/// アクセサリー一覧の並び順
	/// </summary>
	public SortAccessoryType accessorySortType;

	/// <summary>
	/// アクセサリー一覧の絞り込み。nullなら絞り込まない
	/// </summary>
	public List<FilterAccessoryType> accessoryFilterType;

	/// <summary>
	/// 所持アクセサリー数
	/// </summary>
	public int accessoryCount;

	/// <summary>
	/// 所持できるアクセサリーの上限
	/// </summary>
	public int accessoryMaxCount;

	/// <summary>
	/// 所持している育成ポイント
	/// </summary>
	public int currentGrowPoint;

	/// <summary>
	/// 売却で得る育成ポイント。キーはレア度
	/// </summary>
	public Dictionary<string, int> rarityToGrowPointDictionary;
}

}
