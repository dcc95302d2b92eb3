namespace Shop {
/// <summary>
/// A pack bought in the store (crystals or story passes). Field names match the JSON keys.
/// </summary>
public class ExchangeCoinItemList
{
    /// <summary>The store's product id.</summary>
    public string product_id;
    public string item_name;
    public string description;
    /// <summary>Price in the store's currency.</summary>
    public int price;
    public string item_img_name;
}
}
