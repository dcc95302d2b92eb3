namespace EventArena
{
    /// <summary>
    /// エリアランクマップ情報. No field is read by the client yet.
    /// </summary>
    public class ArenaRankMapEntity
    {
    }

    /// <summary>
    /// 対戦相手情報. No field is read by the client yet.
    /// </summary>
    public class ArenaEnemyEntity
    {
    }

    /// <summary>
    /// 出撃準備の報酬情報. No field is read by the client yet.
    /// </summary>
    public class ArenaReadyRewardEntity
    {
    }

    /// <summary>
    /// 対戦相手の入れ替えに関する情報. No field is read by the client yet.
    /// </summary>
    public class ArenaReloadEnemyEntity
    {
    }

    /// <summary>
    /// 対戦相手開放ボタンの表示に関する情報. No field is read by the client yet.
    /// </summary>
    public class ArenaOpenEnemyEntity
    {
    }

    /// <summary>
    /// 闘技場決行ボタンの表示に関する情報. No field is read by the client yet.
    /// </summary>
    public class ArenaExecuteBattleSetEntity
    {
    }
}
