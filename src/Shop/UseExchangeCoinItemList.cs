namespace Shop {
/// <summary>
/// An offer paid with crystals. Field names match the JSON keys.
/// </summary>
public class UseExchangeCoinItemList
{
    public int exchange_id;
    public string item_name;
    /// <summary>The status name shown in the detail, when it differs from the category's.</summary>
    public string display_item_name;
    public string item_img_name;
    /// <summary>Crystals paid.</summary>
    public int use_exchange_coin_count;
    /// <summary>How much the offer adds.</summary>
    public int effect_point;
    /// <summary>The highest value an extension may reach.</summary>
    public int max_effect_point;
}
}
