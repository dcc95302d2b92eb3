/*
 * Battle ready reply: common arena data, the opponent, a reward preview, the state of the reload,
 * unlock and execute-battle controls, and the enemy leader list.
 */
using System.Collections.Generic;

namespace EventArena
{
    /// <summary>
    /// イベント闘技場の出撃準備 受信データ.
    /// </summary>
    public class EventArenaReadyResponseData
    {
        public EventArenaCommonEntity arena_common;  /// 共通データ
        public ArenaEnemyEntity enemy_info; // 対戦相手情報
        public ArenaReadyRewardEntity reward_info;                               // 報酬情報
        public ArenaReloadEnemyEntity enemy_reload_info;                         // 対戦相手の入れ替えに関する情報
        public ArenaOpenEnemyEntity enemy_open_info;                             // 対戦相手開放ボタンの表示に関する情報
        public ArenaExecuteBattleSetEntity execute_battle_info;                  // 闘技場決行ボタンの表示に関する情報
        public List<long> deck_enemy_leader_info;
    }
}
