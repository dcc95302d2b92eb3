/*
 * Shows one of the per-card battles on the result screen: the player's and enemy's cards side by
 * side, a numbered badge, a win or lose mark, and leader tags. Init should run before SetData so
 * both card views know to load square thumbnails; SetData picks which side to darken from the
 * result code and passes each card's ID, skill count and critical flag to its ResultDeckCardView.
 */
using UnityEngine;
using DataHolder;

namespace EventArena
{
    /// <summary>
    /// バトル詳細表示コントローラ.
    /// </summary>
    public class ResultBattlePairView : MonoBehaviour
    {
        #region Inspector

        [Header("ResultDeckCardViews")]
        [SerializeField] ResultDeckCardView playerCardView;
        [SerializeField] ResultDeckCardView enemyCardView;
        [Header("Images")]
        [SerializeField] UISprite    battleNumberImage; 
        [SerializeField] UISprite    resultWinImage;
        [SerializeField] UISprite    resultLoseImage;

        [Header("Labels")]
        [SerializeField] UILabel     playerLeaderLabel;
        [SerializeField] UISprite    playerLeaderBg;
        [SerializeField] UILabel     enemyLeaderLabel;
        [SerializeField] UISprite    enemyLeaderBg;

        #endregion

        /// <summary>
        /// Makes repeated Init calls return early, so the card views are set up once.
        /// </summary>
        bool initialized;


        /// <summary>
        /// 初期化.
        /// </summary>
        public void Init()
        {
            if (initialized)
            {
                return;
            }

            initialized = true;

            playerCardView.Init(ImageLoader.CardImageType.THUMB_SQUARE);
            enemyCardView .Init(ImageLoader.CardImageType.THUMB_SQUARE);
        }

        /// <summary>
        /// 結果情報を設定.
        /// </summary>
        /// <param name="battleName">戦闘番号 0～8.</param>
        /// <param name="battleResult">戦闘結果.</param>
        /// <param name="selfCardID">プレイヤーのカードID.</param>
        /// <param name="enemyCardID">エネミーのカードID.</param>
        /// <param name="motionType">モーション種別.</param>
        /// <param name="selfSkillCount">プレイヤー発動回数.</param>
        /// <param name="selfCriticalFlag">プレイヤー発動爆発.</param>
        /// <param name="enemySkillCount">エネミー発動回数.</param>
        /// <param name="enemyCriticalFlag">エネミー発動爆発.</param>
        public void SetData(int battleName, int battleResult, long selfCardID, long enemyCardID, long motionType, string selfSkillCount, bool selfCriticalFlag, string enemySkillCount, bool enemyCriticalFlag,bool playerdispLeaderFlag,bool enemydispLeaderFlag)
        {
            // The side that lost is darkened: result 1 darkens the enemy card, while 2 or any
            // other value darkens the player card.
            bool cardDarkFlag1 = false; // プレイヤー側暗転フラグ
            bool cardDarkFlag2 = false; // 敵側暗転フラグ

            // 先にすべて非表示にする
            resultWinImage.gameObject.SetActive(false);
            // Both marks are hidden first, so a reused view never keeps the previous result's
            // mark.
            resultLoseImage.gameObject.SetActive(false);

            // battleResultに応じて図柄を表示する
            switch( battleResult )
            {
                case 1:  // 勝利：敵側暗転する
                    resultWinImage.gameObject.SetActive(true);
                    cardDarkFlag2 = true;
                    break;

                case 2: // 敗北表示：敗北なら、バトル左側暗転する
                    resultLoseImage.gameObject.SetActive(true);
                    cardDarkFlag1 = true;
                    break;

                // Unknown codes such as 0 are drawn as a loss.
                default: // その他ならとりあえず敗北で表示
                    resultLoseImage.gameObject.SetActive(true);
                    cardDarkFlag1   = true;
                    break;
            }

            // 順位を番号に変換する（順位は０スタート、Spriteは１スタート）
            string spriteName = "object_char_arena_order_" + (battleName + 1);

            // battleName is zero-based, so 0 selects object_char_arena_order_1 and 8 selects
            // object_char_arena_order_9.
            battleNumberImage.spriteName = spriteName;

            // Each card view gets its own ID, darkening, skill count text and critical flag.
            playerCardView.SetCardData( selfCardID,  cardDarkFlag1, selfSkillCount, selfCriticalFlag);
            enemyCardView.SetCardData( enemyCardID, cardDarkFlag2, enemySkillCount, enemyCriticalFlag);

            // リーダー表示するか判定
            playerLeaderLabel.enabled = playerdispLeaderFlag;
            enemyLeaderLabel .enabled = enemydispLeaderFlag;
            playerLeaderBg.enabled = playerdispLeaderFlag;
            enemyLeaderBg.enabled = enemydispLeaderFlag;

        }

    }
}
