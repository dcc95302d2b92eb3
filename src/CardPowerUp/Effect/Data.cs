/*
 * Plain holder for a card's values before and after a power-up. EffectController reads it to fill
 * its labels, experience gauge and level counter; it holds no logic and is shared through
 * DataPool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CardPowerUp.Effect
{
    public class Data
    {
        /// <summary>
        /// EffectController increments this in place while counting up levels, so after that
        /// animation it holds the level shown rather than the starting level.
        /// </summary>
        public int _level_before;
        public int _level_after;

        public int _rare_before;
        public int _rare_after;

        public int _starCount_after;

        public int _exp_before;
        public int _exp_after;
        public int _exp_before_max;
        public int _exp_after_max;

        public int _hp_before;
        public int _hp_after;

        public int _pow_before;
        public int _pow_after;

        public int _tec_before;
        public int _tec_after;

        public int _spd_before;
        public int _spd_after;

        public string _skillName;
        public int _skillLevel_before;
        public int _skillLevel_after;

        public int _hp_buff;
        public int _pow_buff;
        public int _tec_buff;
        public int _spd_buff;

        public object _baseCardId_before;
        public object _baseCardId_after;

        public object _cardBack;
        public List<object> _matCardIdList;
        public IList<DataHolder.CardEvolveMaterialEntity> _materialList;

        public int _add_limit_over_count;
        public int _level_max_before;
        public int _level_max_after;
    }
}
