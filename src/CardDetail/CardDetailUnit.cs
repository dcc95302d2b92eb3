using System;
using DataHolder;
using UnityEngine;

namespace CardDetail
{
    /// <summary>
    /// The card detail shown over any scene: the card's picture, level, stats with their buffs,
    /// skills and profile. In NORMAL view the player can lock and unlock the card; the change is
    /// sent to the server and then reported through OnChangeCardLock.
    /// </summary>
    public class CardDetailUnit : AttachUnitBehaviour
    {
        public enum ViewType
        {
            /// <summary>所持カード。ロックの切り替えができる</summary>
            NORMAL,
            /// <summary>素材として表示。ロックは切り替えられない</summary>
            NO_PROTECT_EDIT,
            /// <summary>バトル結果で獲得したカード</summary>
            BATTLE_RESULT,
        }

        /// <summary>
        /// Raised after the server has taken a lock change, with the card carrying its new
        /// is_protect.
        /// </summary>
        public event Action<CardEntity> OnChangeCardLock;

        [Header("表示ルート")]
        [SerializeField] private GameObject detailRoot;

        [Header("カード")]
        [SerializeField] private UITexture cardTexture;
        [SerializeField] private UILabel nameLabel;
        [SerializeField] private UILabel rarityLabel;
        [SerializeField] private UILabel levelLabel;
        [SerializeField] private UILabel costLabel;

        [Header("パラメータ")]
        [SerializeField] private UILabel hpLabel;
        [SerializeField] private UILabel powLabel;
        [SerializeField] private UILabel tecLabel;
        [SerializeField] private UILabel spdLabel;

        [Header("スキル")]
        [SerializeField] private UILabel skillLabel;
        [SerializeField] private UILabel skillDescriptionLabel;
        [SerializeField] private UILabel leaderSkillLabel;
        [SerializeField] private UILabel leaderSkillDescriptionLabel;

        [Header("プロフィール")]
        [SerializeField] private UILabel descriptionLabel;

        [Header("ボタン")]
        [SerializeField] private UIButton lockButton;
        [SerializeField] private GameObject lockedMark;
        [SerializeField] private UIButton closeButton;

        private CardEntity cardData;
        private ViewType viewType;
        private Action onClose;

        /// <summary>
        /// The detail holds no lock of its own: the scene may appear at once.
        /// </summary>
        public override void OnExclusion()
        {
            base.OnExclusion();
            OffExclusion();
        }

        protected override void Awake()
        {
            base.Awake();
            detailRoot.SetActive(false);
        }

        protected override void Start()
        {
            base.Start();
            EventDelegate.Set(lockButton.onClick, () =>
            {
                ChangeLock();
            });
            EventDelegate.Set(closeButton.onClick, () =>
            {
                Close();
            });
        }

        /// <summary>
        /// Shows cardData. onClose runs once when the player closes the detail.
        /// </summary>
        public void Show(CardEntity cardData, ViewType viewType, Action onClose = null)
        {
            this.cardData = cardData;
            this.viewType = viewType;
            this.onClose = onClose;

            CardCollectEntity collect = cardData.Collect;
            CardItemEntity item = cardData.Item;
            ExternalTextController text = SingletonBehaviour<ExternalTextController>.Instance;

            SingletonBehaviour<ImageLoader>.Instance.LoadCardImage(ImageLoader.CardImageType.CARD_LARGE, cardTexture, item.card_id);
            nameLabel.text = item.name;
            rarityLabel.text = string.Format(text.GetText("carddetail_template_rarity"), item.rare);
            levelLabel.text = string.Format(text.GetText("carddetail_template_level"), collect.level, collect.total_current_level);
            costLabel.text = string.Format(text.GetText("carddetail_template_cost"), item.cost);

            // Stats are shown with the accessory and craft buffs added.
            hpLabel.text = (collect.hp + cardData.HpBuff + cardData.HpBuffByCraft).ToString();
            powLabel.text = (collect.pow + cardData.PowBuff + cardData.PowBuffByCraft).ToString();
            tecLabel.text = (collect.tec + cardData.TecBuff + cardData.TecBuffByCraft).ToString();
            spdLabel.text = (collect.spd + cardData.SpdBuff + cardData.SpdBuffByCraft).ToString();

            CardSkillEntity skill = cardData.Skill;
            if (skill == null)
            {
                skillLabel.text = text.GetText("common_label_nothing");
                skillDescriptionLabel.text = string.Empty;
            }
            else
            {
                skillLabel.text = string.Format(text.GetText("carddetail_template_skill"), skill.name, collect.skill_level, item.max_skill_level);
                skillDescriptionLabel.text = skill.description;
            }

            CardLeaderSkillEntity leaderSkill = cardData.LeaderSkill;
            if (leaderSkill == null)
            {
                leaderSkillLabel.text = text.GetText("common_label_nothing");
                leaderSkillDescriptionLabel.text = string.Empty;
            }
            else
            {
                leaderSkillLabel.text = leaderSkill.name;
                leaderSkillDescriptionLabel.text = leaderSkill.description;
            }

            descriptionLabel.text = item.description;

            // Only an owned card in the normal view can be locked here.
            lockButton.gameObject.SetActive(viewType == ViewType.NORMAL);
            lockedMark.SetActive(cardData.Locked);

            detailRoot.SetActive(true);
        }

        /// <summary>
        /// Sends the opposite lock state. The card and the mark take the state that the server
        /// replies with.
        /// </summary>
        private void ChangeLock()
        {
            if (cardData == null || viewType != ViewType.NORMAL)
            {
                return;
            }

            CardEntity targetCard = cardData;
            CardDetailProtectRequestData requestData = new CardDetailProtectRequestData(targetCard.Collect.collect_id, !targetCard.Locked);
            DoRequest(CardDetailProtectRequestData.API_NAME, requestData, (ApiRequest.Response response) =>
            {
                targetCard.Collect.is_protect = (int)response.data["protect"];
                if (targetCard == cardData)
                {
                    lockedMark.SetActive(targetCard.Locked);
                }

                if (OnChangeCardLock != null)
                {
                    OnChangeCardLock(targetCard);
                }
            });
        }

        private void Close()
        {
            detailRoot.SetActive(false);
            cardData = null;

            Action callback = onClose;
            onClose = null;
            if (callback != null)
            {
                callback();
            }
        }
    }
}
