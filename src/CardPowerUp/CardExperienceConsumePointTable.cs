namespace CardPowerUp
{
    /// <summary>
    /// One row of a point table of the top reply: the training points one step costs.
    /// </summary>
    public class CardExperienceConsumePointTable
    {
        public int use_appli_point;
    }
}
