namespace CardPowerUp
{
    /// <summary>
    /// A card's CardItemEntity.option_01 as a number: what kind of material card it is. None (0)
    /// is an ordinary card; 1 is an experience item, 2 an evolution item, 4 and 5 limit-over items.
    /// </summary>
    public enum MaterialType
    {
        None = 0,
    }
}
