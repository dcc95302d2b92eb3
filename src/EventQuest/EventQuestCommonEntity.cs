/*
 * Plain data classes for the event quest screens, filled from server responses and read by the
 * views. EventQuestCommonEntity is the block shared by every view. The status view reads its user
 * data, current area, early bonus, ornament counts, deck list and flags, and the header reads
 * quest_open_period. EventQuestAreaEntity feeds the area list cells, with AreaOrnamentInfo per
 * icon. QuestMapEntity and its spots describe map squares and their drops. The explicit enum
 * numbers are the values the data carries, so their order or numbering must not shift.
 */
using System.Collections.Generic;

namespace EventQuest
{
    /// <summary>
    /// クエストの全ビューで共通するデータ.
    /// </summary>
    public class EventQuestCommonEntity
    {
        /// <summary>クエスト状況を表すステータス</summary>
        public enum OpenStatusType
        {
            /// <summary>未設定</summary>
            NONE = 0,

            /// <summary>オープン中</summary>
            OPEN = 1,

            /// <summary>一部クローズ中</summary>
            CLOSED_PARTIAL = 2,

            /// <summary>全部クローズ中</summary>
            CLOSED_ALL = 3
        }

        /// <summary>クエストに関するユーザーステータス情報</summary>
        public QuestUserDataEntity user_data;

        /// <summary>現在挑戦中のエリア情報</summary>
        public QuestCurrentAreaInfo current_area_info;

        /// <summary>クエスト早期ボーナス情報</summary>
        public QuestEarlyBonusRewardEntity early_bonus_reward;

        /// <summary>ユーザーのオーナメント数情報</summary>
        public List<UserOrnamentInfo> quest_item_info;

        /// <summary>ユーザーのAP回復時間を表示するか</summary>
        public bool ap_recovery_display_flag;

        /// <summary>クエストの期間・有無の状態</summary>
        public OpenStatusType quest_open_status;

        /// <summary>クエスト有効期限</summary>
        public string quest_open_period;

        /// <summary>
        /// ランキングを表示するボタンを表示するときに立ちます。
        /// </summary>
        public bool ranking_display_flag;

        /// <summary>
        /// クエストトップの上部にある背景画像となるファイル名
        /// </summary>
        public string background_image_file_name;

        /// <summary>
        /// AP回復を行う画面へリンクするボタンを表示するか
        /// </summary>
        public bool exchange_ap_recovery_flag;

        /// <summary>現在編成している名前</summary>
        public string current_deck_name;

        /// <summary> 現在編成中のdeckid </summary>
        public int current_deck_id;

        /// <summary>保有している編成デッキ一覧</summary>
        public List<EventQuestUserCardDeckList> user_card_deck_list;

        /// <summary> AP回復アイテム一覧 </summary>
        public List<ActionPointRecovery.RecoveryItemList> recovery_item_list;


    }

    /// <summary>クエストに関するユーザーステータス情報</summary>
    public class QuestUserDataEntity
    {
        /// <summary>
        /// 現在の表示カードID
        /// </summary>
        public int display_card_id;

        /// <summary>現在の残りバトルスタミナ</summary>
        public int quest_stamina;

        /// <summary>バトルスタミナの自然回復時の上限値</summary>
        public int quest_stamina_max;

        /// <summary>現在の残りTP</summary>
        public int vote_ticket;

        /// <summary>
        /// The status view formats this value into the AP recovery time label.
        /// </summary>
        public int ap_recovery;

        public int quest_stamina_one_recovery_count;

        public int max_quest_stamina_recovery_time;

        public int quest_stamina_recovery_time;


    }


    /// <summary>クエストの現在エリアの情報</summary>
    public class QuestCurrentAreaInfo
    {
        /// <summary>消費スタミナ</summary>
        public int consume_stamina;

        /// <summary>エリア番号</summary>
        public string area_number;

        /// <summary>エリア名</summary>
        public string area_name;
    }

    /// <summary>早期クリアボーナス情報</summary>
    public class QuestEarlyBonusRewardEntity
    {
        /// <summary>期限を表示するか</summary>
        public bool display_flag;

        /// <summary>残り時間</summary>
        public int early_clear_limit_time;
    }

    /// <summary>オーナメント所持情報</summary>
    public class UserOrnamentInfo
    {
        /// <summary>画像名</summary>
        public string image_file_name;

        /// <summary>クエストのオーナメントID</summary>
        public int quest_item_id;

        /// <summary>オーナメントタイプ</summary>
        public int quest_item_type;

        /// <summary>所持数</summary>
        public int have_count;
    }


    /// <summary>オーナメントのクラス</summary>
    public class AreaOrnamentInfo
    {
        /// <summary>
        /// 画像名
        /// </summary>
        public string image_file_name;

        /// <summary>クエストオーナメントID</summary>
        public int quest_item_id;

        /// <summary>取得フラグ</summary>
        public bool get_flag;
    }

    /// <summary>
    /// バナー情報を格納するクラス
    /// </summary>
    public class BannerInfoData
    {
        /// <summary>
        /// バナー画像URL
        /// </summary>
        public string image_path;

        /// <summary>
        /// 遷移URL
        /// </summary>
        public string transit_url;
    }

    /// <summary>
    /// クエスト早期クリアボーナス情報
    /// </summary>
    public class QuestBonusInfo
    {
        /// <summary>
        /// 期限表示フラグ
        /// </summary>
        public bool bonus_flag;

        /// <summary>
        /// 残り時間（秒）
        /// </summary>
        public int limit_bonus_time;
    }

    /// <summary>
    /// Map of one quest. area_spot_list holds one entry per square.
    /// </summary>
    public class QuestMapEntity
    {
        /// <summary>
        /// クエスト内のすべてのエリアをクリアしているフラグ
        /// </summary>
        public bool area_clear_flag;

        /// <summary>
        /// マスの情報。
        /// マスの種類、座標、マス上のアイテムの情報など。
        /// </summary>
        public List<QuestMapSpotEntity> area_spot_list;

    }

    /// <summary>
    /// One square on the map. spot_type selects which of the drop, boss or friend fields applies.
    /// </summary>
    public class QuestMapSpotEntity
    {
        /// <summary>マスのタイプ</summary>
        public enum SpotType
        {
            /// <summary>
            /// 0 is the default for an enum field left unset.
            /// </summary>
            NONE = 0,

            /// <summary>マス</summary>
            NORMAL = 1,

            /// <summary>スタートマス</summary>
            START = 2,

            /// <summary>ゴールマス</summary>
            GOAL = 3,

            /// <summary>ボスマス</summary>
            BOSS = 4,

            /// <summary>フレンドマス</summary>
            FRIEND = 5,
        }

        /// <summary>
        /// マスのタイプ
        /// </summary>
        public SpotType spot_type;

        /// <summary>
        /// Xの座標。
        /// </summary>
        public int pos_x;

        /// <summary>
        /// Yの座標。
        /// </summary>
        public int pos_y;

        /// <summary>
        /// マスクリア報酬のドロップ情報
        /// </summary>
        public QuestMapDropItemEntity item_info;

        /// <summary>ボスの情報</summary>
        public QuestMapFriendEntity boss_info;

        /// <summary>フレンドマスにいるフレンドの情報</summary>
        public QuestMapFriendEntity friend_info;
    }

    /// <summary>フレンド情報</summary>
    public class QuestMapFriendEntity
    {
        /// <summary>フレンドのユーザー名</summary>
        public string user_name;

        /// <summary>フレンドCardId</summary>
        public int card_id;

        /// <summary>回復Bp</summary>
        public int recover_bp;
    }

    /// <summary>バトルのボスの情報</summary>
    public class QuestMapBossEntity
    {
        /// <summary>ボスID</summary>
        public int boss_id;
    }

    /// <summary>
    /// マスクリア報酬の情報。
    /// </summary>
    public class QuestMapDropItemEntity
    {
        /// <summary>
        /// 取得できるドロップの種類
        /// </summary>
        public enum ItemType
        {
            /// <summary>未設定</summary>
            NONE = 0,

            /// <summary>特別に価値のあるアイテム</summary>
            ITEM = 1,

            /// <summary>宝箱</summary>
            TREASURE_BOX = 2,

            /// <summary>オーナメント</summary>
            ORNAMENT = 3
        }

        /// <summary>
        /// ドロップの種類
        /// </summary>
        public ItemType item_type;

        /// <summary>
        /// ドロップ数
        /// </summary>
        public int item_num;

        /// <summary>
        /// ドロップの画像ファイル名。
        /// </summary>
        public string image_file_name;
    }
    /// <summary>エリア情報</summary>
    public class EventQuestAreaEntity
    {
        /// <summary>エリアのステータスのタイプ</summary>
        public enum AreaStatusType
        {
            /// <summary>未設定</summary>
            NONE = 0,

            /// <summary>新規</summary>
            NEW = 1,

            /// <summary>挑戦済み</summary>
            ALREADY = 2,

            /// <summary>クリア済み</summary>
            CLEAR = 3
        }

        /// <summary>エリアID</summary>
        public int area_id;

        /// <summary>エリア番号</summary>
        public int area_number;

        /// <summary>エリア名</summary>
        public string area_name;

        /// <summary>エリアのクリア状況 1:新規 2:挑戦済み 3:クリア</summary>
        public AreaStatusType area_status;

        /// <summary>オーナメント情報</summary>
        public List<AreaOrnamentInfo> quest_item_info;

        /// <summary>必要消費スタミナ</summary>
        public int consume_stamina;
    }

    /// <summary>
    /// エリアグループの情報を保持する
    /// </summary>
    public class EventQuestAreaGroupEntity
    {
        /// <summary>エリアグループタイプ</summary>
        public int area_group_type;

        /// <summary>エリアグループ名</summary>
        public string area_group_name;
    }

    /// <summary>
    /// One of the user's decks. It is passed as a list, with the current deck id, to the team
    /// selection popup.
    /// </summary>
    public class EventQuestUserCardDeckList
    {
        /// <summary>デッキ名</summary>
        public string deck_name;

        /// <summary>デッキID</summary>
        public int deck_id;

        /// <summary> HP合計</summary>
        public int total_hp;

        /// <summary>リーダーデータ</summary>
        public EventQuestLeaderData leader_data;

        /// <summary>デッキ上のカードID</summary>
        public List<EventQuestDeckData> deck_data = new List<EventQuestDeckData>();


    }

    /// <summary>
    /// Leader card of a deck, with the name of its unique skill.
    /// </summary>
    public class EventQuestLeaderData
    {
        /// <summary>カードID</summary>
        public int card_id;

        /// <summary>ユニークスキル名称</summary>
        public string skill_name;

        /// <summary>
        /// Detail text for skill_name.
        /// </summary>
        public string skill_detail;
    }

    /// <summary>
    /// One card in a deck, keyed by its position.
    /// </summary>
    public class EventQuestDeckData
    {
        /// <summary>デッキ或いはリーダーのポジションID</summary>
        public int card_position;

        /// <summary> カードID</summary>
        public int card_id;

        /// <summary> カード属性 </summary>
        public int type;
    }
}
