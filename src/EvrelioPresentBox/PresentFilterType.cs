namespace EvrelioPresentBox
{
    /// <summary>
    /// The present box filters, one per filter button. All shows every present.
    /// </summary>
    public enum PresentFilterType
    {
        All,
        Crystal,
        Pass,
        EventItem,
        Ticket,
        Point,
        Member,
        Accessories,
        Craft,
        Other,
    }
}
