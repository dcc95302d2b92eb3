using System.Collections.Generic;
using DataHolder;

namespace CardPowerUp
{
    /// <summary>
    /// Data the power-up page and its panels share: the holders built from the last top reply, the
    /// card being powered up, the tables of the reply and the list filters of each mode.
    /// </summary>
    public class CardPowerUpShareData : SingletonBehaviour<CardPowerUpShareData>
    {
        /// <summary>
        /// 強化対象のカード
        /// </summary>
        public CardEntity cardData;

        public CardDataHolder cardDataHolder;

        /// <summary>
        /// 限界突破の選択前のカード一覧。限界突破パネルから戻るときに戻す。
        /// </summary>
        public CardDataHolder cardDataHolderLimitOver;

        public DeckDataHolder deckDataHolder;

        /// <summary>
        /// アリーナデッキに編成中のカード
        /// </summary>
        public List<CardEntity> arenaDeckData;

        public UserEntity userData;

        /// <summary>
        /// 経験値強化の素材１枚あたりの消費育成ポイント。Key: 強化対象のレベル
        /// </summary>
        public Dictionary<string, CardExperienceConsumePointTable> experiencePointTable;

        /// <summary>
        /// 進化の消費育成ポイント。Key: 進化するカードのレア度
        /// </summary>
        public Dictionary<string, CardExperienceConsumePointTable> evolvePointTable;

        /// <summary>
        /// スキルレベルアップ確率(%)。Key: 素材のレア度
        /// </summary>
        public Dictionary<string, double> skillLevelUpRate;

        public int cardMaxCount;
        public int deckCostMax;

        public SortType sortType;

        public List<FilterCardType> experienceFilterType;
        public List<FilterCardType> evolutionFilterType;
        public List<FilterCardType> limitOverFilterType;
    }
}
