/*
 * Shows one accessory's details in a popup and lets the player toggle its protection lock. A
 * caller runs Init with an accessory, which fills in the thumbnail, rarity stars, name,
 * description and character condition and records the lock state. If the accessory is worn, Init
 * also finds that card in the shared card holder and shows its stats with accessory buffs added.
 * Lock taps only flip a local flag and the button sprite. The server request is sent from the
 * confirm button when closing, and its result replaces the shared accessory list and is passed to
 * OnChangeAccessoryLock.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using DataHolder;
using Craft;

namespace SupportAccessory{

    /// <summary>
    /// アクセサリー詳細ポップアップを制御するクラス
    /// </summary>
    public class AccessoryDetailPopupController : AttachUnitChildBehaviour{

        // アイコンのパス名
        private const string LOCKBUTTON_IMAGE_NAME_LOCKED   = "button_favorite_on";
        private const string LOCKBUTTON_IMAGE_NAME_UNLOCKED = "button_favorite_off";

        /// <summary>
        /// Thumbnail and text fields for the accessory itself, filled on every Init.
        /// </summary>
        [SerializeField][Header("Accessory Data")] private UITexture accessoryTexture;
        [SerializeField] private UILabel accessoryName;
        [SerializeField] private UILabel explain;
        [SerializeField] private UILabel condition;

        /// <summary>
        /// The card fields below are filled only when the accessory is worn; equipmentCard holds
        /// them and stays hidden otherwise.
        /// </summary>
        [SerializeField][Header("Card Data")] private UITexture cardTexture;
        [SerializeField] private UILabel cardName;
        [SerializeField] private UILabel hp;
        [SerializeField] private UILabel pow;
        [SerializeField] private UILabel tec;
        [SerializeField] private UILabel spd;
        /// <summary>
        /// Each Param label shows the buffed total and replaces the plain stat label when that stat
        /// has a buff.
        /// </summary>
        [SerializeField] private UILabel hpParam;
        [SerializeField] private UILabel powParam;
        [SerializeField] private UILabel tecParam;
        [SerializeField] private UILabel spdParam;
        [SerializeField] private GameObject equipmentCard;

        [SerializeField] private UIButton confirmButton;

        /// <summary>
        /// Holds one rarePrefab star per rarity point and is rebuilt on each Init.
        /// </summary>
        [SerializeField] private UIGrid grid;
        [SerializeField] private GameObject rarePrefab;
        [SerializeField] private UIButton lockButton;

        // 装備カードのデータ
        private CardEntity equipmentCardData = null;
        // ロックフラグ
        private bool lockAccessoryFlag = false;
        // ロックフラグが変更されたかどうか
        private bool changeLockFlag = false;
        // 変更前のロックフラグ
        private bool prevLockAccessoryFlag = false;
        // このポップアップに割り当てられたアクセサリーデータ
        private AccessoryEntity accessoryData;

        // アクセサリーのロックフラグが変化時に呼ばれるコールバック
        public System.Action<AccessoryEntity> OnChangeAccessoryLock;

        /// <summary>
        /// EventDelegate.Set replaces any onClick delegates already on these buttons.
        /// </summary>
        private void Start(){
            // ポップアップを閉じるボタンにコールバックを設定する
            EventDelegate.Set(confirmButton.onClick, () => {
                // ロックフラグが変更された場合、変更api要求を行う
                if(changeLockFlag == true && prevLockAccessoryFlag != lockAccessoryFlag){
                    // Both conditions are needed. Toggling twice, e.g. false to true to false,
                    // leaves changeLockFlag true but lockAccessoryFlag equal to
                    // prevLockAccessoryFlag, so no request is sent. The popup hides right after
                    // sending, without waiting for the response.
                    DoChangeLockAPIRequest();
                }
                // 自分自身を非表示にする
                gameObject.SetActive(false);

            });

            // 鍵ボタンにコールバックを設定する
            EventDelegate.Set(lockButton.onClick, () => {
                // ロックボタンの状態切り替え
                PreChangeLock();
            });

        }

        /// <summary>
        /// ポップアップを初期化する
        /// </summary>
        /// <param name="accessoryData">アクセサリーのデータ</param>
        public void Init(AccessoryEntity accessoryData){

            // カードを非表示
            equipmentCard.SetActive(false);

            // アクセサリーのデータを覚えておく
            this.accessoryData = accessoryData;

            // accessoryDataからCollectデータ・Itemデータを取り出す
            AccessoryCollectEntity collect = accessoryData.Collect;
            AccessoryItemEntity item = accessoryData.Item;

            // アクセサリー画像を読み込む
            SingletonBehaviour<ImageLoader>.Instance.LoadAccessoryImage(ImageLoader.AccessoryImageType.THUMB_SQUARE, accessoryTexture, item.accessory_id, null);

            // レアリティ星の設定
            // 以前作ったレアリティ星を削除する
            if(grid.GetChildList().Count != 0){
                // Stars from a previous Init are removed before the new ones are added.
                List<Transform> list = grid.GetChildList();
                foreach(Transform trans in list){
                    // Destroy is deferred until the end of the frame, so detaching first keeps the
                    // old stars out of the grid's child list when Reposition runs below.
                    trans.parent = null;
                    Destroy(trans.gameObject);
                }
            }

            // レアリティぶんだけレアリティ星を作成する
            for(int i=0;i<item.rare;i++){
                // Adds one star per rarity point, e.g. rare 4 adds four children; rare 0 or less
                // adds none.
                NGUITools.AddChild(grid.gameObject, rarePrefab);
            }

            // グリッドの再整列
            grid.Reposition();

            // 名前
            accessoryName.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("accessory_template_accessory_name"), item.name);
            // 解説
            explain.text = string.Format("{0}", item.effect.description);

            // 装備キャラ
            if(accessoryData != null && accessoryData.CharaOnly != null && accessoryData.CharaOnly.chara_name != null){
                // Character-only accessories show the required character's name here.
                condition.text = string.Format("{0}", accessoryData.CharaOnly.chara_name);
            }else{
                // No character condition is left from an accessory opened before.
                condition.text = string.Empty;
            }

            // ロック状態に応じて処理を切り替える
            lockAccessoryFlag = this.accessoryData.Locked;
            // Value at open time; the confirm button compares against it to decide whether the
            // server must be told.
            prevLockAccessoryFlag = lockAccessoryFlag;
            UpdateLockButtonImage();

            // アクセサリーを装着しているカードが無ければここで終了する
            if(collect.card_collect_id == 0){
                // A card_collect_id of 0 means the accessory is not worn, so the card block stays
                // hidden.
                return;
            }


            // アクセサリーが装着されているカードを探す
            List<CardEntity> cardList = SupportAccessoryShareData.Instance.cardDataHolder.GetCardList();
            foreach(CardEntity card in cardList){
                // The worn card is matched by collect id against the shared card list.
                if(card.Collect.collect_id == collect.card_collect_id){
                    equipmentCardData = card;
                    break;
                }
            }

            CardCollectEntity cardCollect = equipmentCardData.Collect;
            CardItemEntity cardItem = equipmentCardData.Item;
            // Base stats from the card's collect data, before any accessory buff.
            int hpValue = cardCollect.hp;
            int powValue = cardCollect.pow;
            int tecValue = cardCollect.tec;
            int spdValue = cardCollect.spd;

            // カード画像を読み込む
            SingletonBehaviour<ImageLoader>.Instance.LoadCardImage(ImageLoader.CardImageType.THUMB_SQUARE, cardTexture, cardItem.card_id.ToString(), null);

            // 装着カード名・ステータス
            cardName.text = string.Format("{0}",cardItem.name); 
            // The [ffffff] prefix is an NGUI color tag that draws the base values in white.
            hp.text = string.Format("{0}{1}", "[ffffff]", hpValue.ToString());
            pow.text = string.Format("{0}{1}", "[ffffff]", powValue.ToString());
            tec.text = string.Format("{0}{1}", "[ffffff]", tecValue.ToString());
            spd.text = string.Format("{0}{1}", "[ffffff]", spdValue.ToString());

            // Cleared so that values from a previously shown card do not remain when the current
            // card has no buff.
            hpParam.text = string.Empty;
            powParam.text = string.Empty;
            tecParam.text = string.Empty;
            spdParam.text = string.Empty;

            // For a buffed stat, the plain label is emptied and the param label shows base plus
            // buff through the text template, e.g. hp 1200 with HpBuff 150 shows 1350. A zero or
            // negative buff leaves the base value shown.
            if(equipmentCardData.HpBuff > 0){
                hpValue += equipmentCardData.HpBuff;
                hp.text = string.Empty;
                hpParam.color = Color.white;
                hpParam.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("accessory_template_param_up"), hpValue.ToString());
            }
            if(equipmentCardData.PowBuff > 0){
                powValue += equipmentCardData.PowBuff;
                pow.text = string.Empty;
                powParam.color = Color.white;
                powParam.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("accessory_template_param_up"), powValue.ToString());
            }
            if(equipmentCardData.SpdBuff > 0){
                spdValue += equipmentCardData.SpdBuff;
                spd.text = string.Empty;
                spdParam.color = Color.white;
                spdParam.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("accessory_template_param_up"), spdValue.ToString());
            }
            if(equipmentCardData.TecBuff > 0){
                tecValue += equipmentCardData.TecBuff;
                tec.text = string.Empty;
                tecParam.color = Color.white;
                tecParam.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("accessory_template_param_up"), tecValue.ToString());
            }

            // カードを表示する
            equipmentCard.SetActive(true);
        }

        /// <summary>
        /// ロック操作を行う前の準備をする
        /// </summary>
        private void PreChangeLock(){
            // 状態を変更したマークを立てる
            changeLockFlag = true;

            // 状態切り替え
            lockAccessoryFlag = !lockAccessoryFlag;

            // 状態に合わせてアイコン切り替え
            UpdateLockButtonImage();
        }

        /// <summary>
        /// 実際にロック操作api要求を行う
        /// </summary>
        private void DoChangeLockAPIRequest(){
            // protect api要求データを作る
            SupportAccessoryDetailProtectRequestData requestData = new SupportAccessoryDetailProtectRequestData(
                accessoryData.Collect.collect_id, 
                lockAccessoryFlag
            );

            // protectを行う
            DoRequest(SupportAccessoryDetailProtectRequestData.API_NAME, requestData, (ApiRequest.Response response) => {

                // レスポンスをオブジェクトに変換
                SupportAccessoryDetailProtectResponseData responseData = TryGetJsonToObject<SupportAccessoryDetailProtectResponseData>(response.data);
                // A null result from the JSON conversion ends the handler without touching the
                // shared data or the callback.
                if (responseData == null)
                    return;

                // アクセサリーリストを更新
                SupportAccessoryShareData.Instance.accessoryDataHolder.InitWithJson(responseData.accessory_list);

                // ここでアクセサリーデータを更新、鍵状態も更新
                accessoryData = SupportAccessoryShareData.Instance.accessoryDataHolder.GetAccessoryByCollectId(accessoryData.Collect.collect_id);
                // The entity is re-fetched by collect id from the refreshed holder, and the lock
                // flag follows the server's is_protect, where any non-zero value means locked.
                lockAccessoryFlag = (0 != accessoryData.Collect.is_protect);

                // 親コンポーネントにアクセサリーデータを更新した事を伝える
                if(OnChangeAccessoryLock != null){
                    // Listeners receive the refreshed entity so they can update their own view of
                    // this accessory.
                    OnChangeAccessoryLock(accessoryData);
                }
            });
        }

        /// <summary>
        /// ロックボタンの画像をロックアクセサリーフラグの状況に合わせて変更する
        /// </summary>
        private void UpdateLockButtonImage(){
            // ロックボタンがアクティブでなければアクティブにする
            lockButton.gameObject.SetActive(true);

            // The sprite is read when the coroutine resumes, so several toggles within one frame
            // end on the latest lockAccessoryFlag.
            StartCoroutine(UpdateLockButtonImageCoroutine());
        }

        /// <summary>
        /// ロックボタンを画像を変更するコルーチン
        /// </summary>
        private IEnumerator UpdateLockButtonImageCoroutine(){
            // アイコンの切り替えが即時で行われると画像が切り替わらないので1フレームずらす
            yield return null;

            // ロック済みの場合はマークの付いたボタンにする
            lockButton.normalSprite = (lockAccessoryFlag) ? 
                    LOCKBUTTON_IMAGE_NAME_LOCKED : LOCKBUTTON_IMAGE_NAME_UNLOCKED;

            yield break;
        }



    }
}
