using UnityEngine;

/// <summary>
/// Holds the two teams of the battle being played.
/// </summary>
public class BattleController : MonoBehaviour
{
    public TeamContloller selfTeamContloller;
    public TeamContloller enemyTeamContloller;

    /// <summary>
    /// "self" gives the own team; anything else the enemy team.
    /// </summary>
    public TeamContloller GetTeam(string target)
    {
        if (target == BattleConfig.BattleAnimationConst.TARGET_SELF)
        {
            return selfTeamContloller;
        }
        return enemyTeamContloller;
    }
}
