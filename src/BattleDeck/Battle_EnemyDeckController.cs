/*
 * Fills the enemy deck UI in one of two modes, and SetEnemyDisplayType picks the mode. In LEADER
 * mode the grid is rebuilt with one EnemyInfo prefab per entry of TrainingManager's enemy list.
 * Each row gets the enemy name, deck name, level, HP and leader thumbnail, plus a click delegate
 * carrying its index, and OnSelected forwards that index to TrainingTop. In DECK mode a single
 * enemy deck, at the index TrainingTop holds, is drawn into the inspector textures slot by slot,
 * and the leader's attribute sprite is set. SetEnemyInfo serves both modes and relies on
 * display_type being set first; in LEADER mode it also relies on enemy_deck already pointing at
 * the new prefab.
 */
using System.Collections.Generic;
using UnityEngine;
using BattleConfig;
using Battle;

namespace BattleDeck {
    public class Battle_EnemyDeckController : MonoBehaviour {
        /// <summary>
        /// SetEnemyDisplayType assigns this controller itself here.
        /// </summary>
        public Battle_EnemyDeckController enemyDeckController;
        /// <summary>
        /// Decides which branch SetEnemyInfo takes. SetEnemyDisplayType overwrites it before any
        /// drawing happens.
        /// </summary>
        [SerializeField][Header("Type")]
        private DeckConst.DisplayDeckType display_type;
        
        #region UiParts
        #region inspector field
        [SerializeField][Header("=========== DECK TYPE SET ===========")]
        private UITexture Texture_Enemy_Leader;
        [SerializeField]
        private UITexture Texture_Enemy_Member_1;
        [SerializeField]
        private UITexture Texture_Enemy_Member_2;
        [SerializeField]
        private UITexture Texture_Enemy_Member_3;
        [SerializeField]
        private UITexture Texture_Enemy_Member_4;
        [SerializeField]
        private UISprite Type;
        [SerializeField]
        private UILabel Enemy_Name;

        [SerializeField][Header("=========== LEADER TYPE SET ===========")]
        private UIGrid Grid_Enemy;
        
        [SerializeField]
        private UIScrollView mainScroll_Enemy;

        /// <summary>
        /// In LEADER mode these fields are reassigned to the parts of each new row, so after the
        /// build they refer to the last row's labels.
        /// </summary>
        [SerializeField][Header("EnemyDeck(貼付けなくて良い)")]
        private UILabel Label_Enemy_Name;
        [SerializeField]
        private UILabel Label_Enemy_Deck_Name;
        [SerializeField]
        private UILabel Label_Enemy_Level;
        [SerializeField]
        private UILabel Label_Enemy_HP;
        [SerializeField]
        private UITexture Texture_Enemy;
        /// <summary>
        /// The EnemyInfo instance currently being filled. SetEnemyInfo looks up its label and
        /// texture children through this field.
        /// </summary>
        [SerializeField]
        private GameObject enemy_deck;
        
        #endregion
        #endregion

        #region field
        // deck番号
        private int EnemyDeckIndex;

        // UserCardDeck生成後の戻り値
        private List<GameObject> EnemyDeckList;

        // 敵Deck情報
        private List<EnemyList> enemyList;

        #endregion

        #region TypeSpecify
        /// <summary>
        /// Entry point for the controller: it stores the mode first, because SetEnemyInfo checks
        /// display_type.
        /// </summary>
        public void SetEnemyDisplayType(DeckConst.DisplayDeckType type){
            enemyDeckController = this;
            display_type        = type;
            switch(display_type){
                case DeckConst.DisplayDeckType.LEADER:
                    // A fresh list is made here, so the Clear in SetEnemyLeder has something to
                    // act on.
                    EnemyDeckList = new List<GameObject>();
                    SetEnemyLeder();
                    break;
                case DeckConst.DisplayDeckType.DECK:
                    // DECK mode builds no grid; it draws only the enemy whose index TrainingTop
                    // currently holds.
                    SetEnemyInfo(TrainingTop.TrainingTopUnit.trainingTop.enemyDeckIndex);
                    break;
            }
        }
        #endregion TypeSpecify

        #region LeaderDeck(リーダーカードのみ表示デッキ)
        /// <summary>
        /// 敵デッキ一覧初期化
        /// </summary>
        public void SetEnemyLeder(){
            // data初期化
            if (EnemyDeckList != null)
                EnemyDeckList.Clear();

            // grid子要素削除
            var children = Grid_Enemy.GetChildList();
            // Old rows are detached and destroyed in the same frame, so Reposition below lays out
            // only the new rows.
            foreach (var child in children)
            {
                Grid_Enemy.RemoveChild(child);
                GameObject.DestroyImmediate(child.gameObject);
            }

            // data初期化
            if (enemyList != null)
                enemyList = null;

            // nullならreturn
            if (TrainingManager.trainingManager.enemy_list == null)
                return;

            // When the manager's list is null, the method returns above with an empty grid and
            // enemyList left null.
            enemyList = TrainingManager.trainingManager.enemy_list;
            for (int i = 0; i < enemyList.Count; i++){
                //**********************************
                // UserCardDeck
                //**********************************
                enemy_deck = SingletonBehaviour<InstatiateController>.Instance.Instantiate( Resources.Load("PartsPrefabs/Deck/EnemyInfo") );

                // This call must come after instantiation because it searches the new prefab for
                // its labels. It also sets EnemyDeckIndex to i, which the click parameter reads
                // below.
                SetEnemyInfo(i);
                // nameをインデックスで指定
                enemy_deck.name = i.ToString();

                Grid_Enemy.AddChild(enemy_deck.transform);
                enemy_deck.transform.localScale = Vector3.one;

                UIButton button      = enemy_deck.GetComponent<UIButton>();
                // The delegate is bound by method name, and its first parameter is filled with the
                // current index. Clicking the third row therefore calls OnSelected(2). The value
                // is stored when the row is built, so later changes to EnemyDeckIndex do not
                // affect existing rows.
                EventDelegate onclick= new EventDelegate(this, "OnSelected");
                EventDelegate.Parameter param = onclick.parameters[0];
                param.value = EnemyDeckIndex;

                button.onClick.Add(onclick);
            }
            
            // The scroll is reset before the grid is repositioned, so the rebuilt list starts at
            // its top.
            mainScroll_Enemy.ResetPosition();

            // 間隔が均等になるの呼び出し
            Grid_Enemy.Reposition();
        }
        #endregion
        // end leader

        /// <summary>
        /// EnemyDeck情報セット
        /// </summary>
        /// <param name="deckIndex">敵デッキのインデックス</param>
        private void SetEnemyInfo(int deckIndex){
            // In LEADER mode this is the loop index; in DECK mode it is TrainingTop's
            // enemyDeckIndex.
            EnemyDeckIndex         = deckIndex;
            // data
            EnemyUserData enemyUserData = TrainingManager.trainingManager.enemy_list[EnemyDeckIndex].enemy_user_data;
            EnemyDeckData enemyDeckData = TrainingManager.trainingManager.enemy_list[EnemyDeckIndex].enemy_deck_data;
            LeaderData leaderData       = TrainingManager.trainingManager.enemy_list[EnemyDeckIndex].enemy_deck_data.leader_data;
            List<DeckData> deckData     = TrainingManager.trainingManager.enemy_list[EnemyDeckIndex].enemy_deck_data.deck_data;

            if ( (display_type == DeckConst.DisplayDeckType.LEADER) ){
                // parts
                Label_Enemy_Name       = enemy_deck.transform.Find("Label_Name").gameObject.GetComponent<UILabel>();
                Label_Enemy_Deck_Name  = enemy_deck.transform.Find("Label_Deck_Name").gameObject.GetComponent<UILabel>();
                Label_Enemy_Level      = enemy_deck.transform.Find("Label_Level").gameObject.GetComponent<UILabel>();
                Label_Enemy_HP         = enemy_deck.transform.Find("Label_HP").gameObject.GetComponent<UILabel>();
                // reflect
                Label_Enemy_Name.text  = enemyUserData.name;
                Label_Enemy_Deck_Name.text = enemyDeckData.enemy_deck_name;
                // The level text comes from an external template filled with the level. A template
                // like "Lv.{0}" with level 12 would give "Lv.12".
                Label_Enemy_Level.text = string.Format(
                    SingletonBehaviour<ExternalTextController>.Instance.GetText("training_label_template_level"),
                    enemyUserData.level);
                Label_Enemy_HP.text    = string.Format("{0}",enemyDeckData.total_hp);

                Texture_Enemy       = enemy_deck.transform.Find("Texture").gameObject.GetComponent<UITexture>();
                // The row thumbnail uses the leader_data card id, not the leader entry inside
                // deck_data.
                SingletonBehaviour<ImageLoader>.Instance.LoadCardImage(
                    ImageLoader.CardImageType.THUMB_SQUARE,
                    Texture_Enemy, leaderData.card_id, null);
            }
            else if ( display_type == DeckConst.DisplayDeckType.DECK ){
                // parts
                Enemy_Name.text        = enemyDeckData.enemy_deck_name;
                // Each entry is drawn into the fixed texture for its card_position. Positions
                // outside the five listed cases are ignored, so extra entries draw nothing.
                for (int i = 0; i < deckData.Count; i++){
                    var card_position  = deckData[i].card_position;
                    switch (card_position) {
                        case DeckConst.LEADER_POSITION:
                            // TypeSprite
                            SingletonBehaviour<ImageLoader>.Instance.LoadCardImage(
                                ImageLoader.CardImageType.THUMB_SQUARE,
                                Texture_Enemy_Leader, deckData[i].card_id, null);
                            // Only the leader's type sets the attribute sprite; member types are
                            // never read.
                            var type= deckData[i].type;
                            SetLeaderType(type);
                            break;
                        case DeckConst.MEMBER_POSITION_1:
                            SingletonBehaviour<ImageLoader>.Instance.LoadCardImage(
                                ImageLoader.CardImageType.THUMB_SQUARE,
                                Texture_Enemy_Member_1, deckData[i].card_id, null);
                            break;
                        case DeckConst.MEMBER_POSITION_2:
                            SingletonBehaviour<ImageLoader>.Instance.LoadCardImage(
                                ImageLoader.CardImageType.THUMB_SQUARE,
                                Texture_Enemy_Member_2, deckData[i].card_id, null);
                            break;
                        case DeckConst.MEMBER_POSITION_3:
                            SingletonBehaviour<ImageLoader>.Instance.LoadCardImage(
                                ImageLoader.CardImageType.THUMB_SQUARE,
                                Texture_Enemy_Member_3, deckData[i].card_id, null);
                            break;
                        case DeckConst.MEMBER_POSITION_4:
                            SingletonBehaviour<ImageLoader>.Instance.LoadCardImage(
                                ImageLoader.CardImageType.THUMB_SQUARE,
                                Texture_Enemy_Member_4, deckData[i].card_id, null);
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        #region 各ボタンイベント
        /// <summary>
        /// リーダーの属性スプライト設定
        /// </summary>
        /// <param name="type">属性</param>
        private void SetLeaderType(int type){
            // Maps the attribute id to a sprite name. An unknown id leaves the sprite as it was
            // before.
            switch (type) {
                case DeckConst.RUBY: 
                    Type.spriteName = "object_type_ruby";
                    break;
                case DeckConst.SAPPHIRE: 
                    Type.spriteName = "object_type_sapphire";
                    break;
                case DeckConst.EMERALD: 
                    Type.spriteName = "object_type_emerald";
                    break;
                default:
                    break;
            }
        }
        #endregion 各ボタンイベント
        
        /// <summary>
        /// Called through the row's EventDelegate with the stored index, and passes that index on
        /// to TrainingTop unchanged.
        /// </summary>
        public void OnSelected(int EnemyIndex){
            TrainingTop.TrainingTopUnit.trainingTop.OnEnemySelected(EnemyIndex);
        }
    }
}
