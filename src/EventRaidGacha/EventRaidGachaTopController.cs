/*
 * Builds the top screen list of raid gacha choices and handles its reward-rate and auto-sell
 * setting buttons. CreateGachaTypeList hands the reply's normal and premium lists to their
 * controllers. It then reads the controllers' object lists back to fill one shared pool of rows,
 * normal entries first and premium after. The reward button turns the unit's rewardUrl into a full
 * address with query parameters added and opens it in a web view popup.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EventRaidGacha
{
    /// <summary>
    /// ガシャ管理コントローラ
    /// </summary>
    public class EventRaidGachaTopController : MonoBehaviour
    {
        // 排出率ページのサイトURL
        private const string SITE_HEAD = "https://game.example";

        // 各ガチャのコントローラ
        [Header("Controller")]
        public EventRaidNormalGachaController normalGachaController;
        public EventRaidPremiumGachaController premiumGachaController;

        // 各ガシヤ選択ボタン用プレハブ
        [Header("Prefab")]
        public GameObject raidGachaPrefab;

        // ScrollPanel
        [Header("ScrollPanel")]
        public UIScrollView scrollView;
        public UIGrid grid;

        // Label
        [Header("Label")]
        // レイドポイント
        public UILabel ptLabel;

        // ボタン
        [Header("Button")]
        public UIButton autoSellSettingButton;

        // 各ガシヤ選択ボタンの管理用オブジェクトリスト
        List<GameObject> raidGachaObjectList = new List<GameObject>();

        /// <summary>
        /// 排出率ボタン
        /// </summary>
        public void OnGachaRewardListButton()
        {
            // レイド用排出率設定サーバに保存した結果を読み出すURL
            var rewardUrl = string.Format(EventRaidGachaUnit.raidGachaUnit.rewardUrl);

            // 取得したURLが有効かどうか
            if (rewardUrl == string.Empty || rewardUrl == null)
            {
                // Nothing opens when the unit has no reward URL.
                return;
            }

            // サイトのURLから始まるように調整
            if (rewardUrl.StartsWith(SITE_HEAD))
            {
            }
            else if (rewardUrl.StartsWith("/"))
            {
                // A leading slash is joined directly, so /rates becomes SITE_HEAD followed by
                // /rates. A bare rates gets the slash added in the branch below.
                rewardUrl = SITE_HEAD + rewardUrl;
            }
            else
            {
                rewardUrl = SITE_HEAD + "/" + rewardUrl;
            }

            // 付与するパラメータをセット
            var urlSmart = string.Format("ns={0}&pfid={1}", PlayerPrefs.GetString("dlap_uid"), PlatformPlugin.GetPlatformID());

            // パラメータ付与
            if (rewardUrl.IndexOf("?") == -1)
            {
                // The parameters start a new query with ? unless the URL already contains one, in
                // which case they are appended with &.
                urlSmart = "?" + urlSmart;
            }
            else
            {
                urlSmart = "&" + urlSmart;
            }

            PopupUtility.ShowWebViewPopup(rewardUrl + urlSmart);
        }
        
        /// <summary>
        /// 自動売却設定ボタン
        /// </summary>
        public void OnSellSettingButton()
        {
            EventRaidGachaUnit.raidGachaUnit.autoSellPopupController.OpenPopup();
        }

        /// <summary>
        /// ガチャ選択用リスト生成
        /// </summary>
        public void CreateGachaTypeList(RaidGachaTopApiResponse resData)
        {
            // Each controller is given its list first, and the lengths are read back from the
            // controllers' object lists afterwards, so the row count matches what they built.
            normalGachaController.SetGachaListData(resData.gacha_list.raid_gacha);
            int normalLen = normalGachaController.normalObjectList.Count;
            premiumGachaController.SetGachaListData(resData.gacha_list.raid_premium_gacha);
            int premiumLen = premiumGachaController.premiumObjectList.Count;

            // リストオブジェクトを拡張
            for (int i = raidGachaObjectList.Count; i < normalLen; i++)
            {
                raidGachaObjectList.Add(InstatiateController.Instance.Instantiate(raidGachaPrefab));
            }
            // The pool only grows, up to the normal plus premium length. Extra rows from a longer
            // earlier list are hidden by the loop below.
            for (int i = raidGachaObjectList.Count; i < premiumLen + normalLen; i++)
            {
                raidGachaObjectList.Add(InstatiateController.Instance.Instantiate(raidGachaPrefab));
            }

            // 一度全部アクティブを外して初期化
            for (int i = 0; i < raidGachaObjectList.Count; i++)
            {
                raidGachaObjectList[i].GetComponent<EventRaidGachaTypeManager>().Init();
                raidGachaObjectList[i].SetActive(false);
            }

            // リストへの反映
            for (int i = 0; i < normalLen; i++)
            {
                raidGachaObjectList[i].SetActive(true);
                raidGachaObjectList[i].transform.parent = grid.gameObject.transform;
                raidGachaObjectList[i].transform.localScale = new Vector3(1f, 1f, 1f);
                // Normal rows get their index within the normal list.
                raidGachaObjectList[i].GetComponent<EventRaidGachaTypeManager>().SetListData(i, normalGachaController.normalObjectList[i], RaidGachaCategory.Normal);
            }
            for (int i = normalLen; i < premiumLen + normalLen; i++)
            {
                raidGachaObjectList[i].SetActive(true);
                raidGachaObjectList[i].transform.parent = grid.gameObject.transform;
                raidGachaObjectList[i].transform.localScale = new Vector3(1f, 1f, 1f);
                // Premium rows sit after the normal ones but get their index within the premium
                // list. With 3 normal and 2 premium entries, rows 3 and 4 receive indices 0 and 1.
                raidGachaObjectList[i].GetComponent<EventRaidGachaTypeManager>().SetListData(i - normalLen, premiumGachaController.premiumObjectList[i - normalLen], RaidGachaCategory.Premium);
            }
            grid.Reposition();
            scrollView.ResetPosition();

            // 表示レイドPtの更新
            ptLabel.text = EventRaidGachaUnit.raidGachaUnit.raidPt.ToString();

            // 設定ボタンの表示制御
            autoSellSettingButton.gameObject.SetActive(!(null == resData.auto_sale_opt));
        }
    }
}
