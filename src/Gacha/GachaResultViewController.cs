using System.Collections.Generic;
using UnityEngine;

namespace Gacha
{
    /// <summary>
    /// The draw result view. A result row tap opens the detail of the card at the row's index.
    /// </summary>
    public class GachaResultViewController : MonoBehaviour
    {
        /// <summary>
        /// The drawn cards, in the order of the result rows.
        /// </summary>
        public List<DataHolder.CardEntity> resultCardList = new List<DataHolder.CardEntity>();

        CardDetail.CardDetailUnit cardDetailUnit;

        public void ShowGachaCardDetail(int index)
        {
            if (index < 0 || index >= resultCardList.Count)
            {
                return;
            }
            // Looked up once, on the first tap.
            if (cardDetailUnit == null)
            {
                cardDetailUnit = FindObjectOfType<CardDetail.CardDetailUnit>();
            }
            if (cardDetailUnit != null && resultCardList[index] != null)
            {
                cardDetailUnit.Show(resultCardList[index], CardDetail.CardDetailUnit.ViewType.NORMAL);
            }
        }
    }
}
