using UnityEngine;
using Battle;
using BattleConfig;
using BattleDeck;

namespace TrainingTop
{
    /// <summary>
    /// Training lobby built by TrainingManager. It shows the own-deck carousel, the helper list and
    /// the enemy list; a tapped helper or enemy is shown in its deck panel, and start sends the
    /// chosen deck, helper and enemy through TrainingManager.
    /// </summary>
    public class TrainingTopUnit : MonoBehaviour
    {
        internal static TrainingTopUnit trainingTop;

        [SerializeField][Header("Controller")]
        private Battle_SelfDeckController selfDeckController;
        [SerializeField]
        private Battle_SupportDeckController supportListController;
        [SerializeField]
        private Battle_EnemyDeckController enemyListController;
        [SerializeField]
        private Battle_SupportDeckController supportDeckController;
        [SerializeField]
        private Battle_EnemyDeckController enemyDeckController;

        [SerializeField][Header("Button")]
        private UIButton startButton;
        [SerializeField]
        private UIButton noSupportButton;

        /// <summary>
        /// Index of the chosen enemy in TrainingManager.enemy_list; -1 until one is tapped.
        /// </summary>
        public int enemyDeckIndex = -1;

        /// <summary>
        /// Index of the chosen helper in TrainingManager.help_user_list; null for no helper.
        /// </summary>
        public int? helpDeckIndex;

        private void OnEnable()
        {
            trainingTop = this;
            TrainingManager.OnTrainingTopStart += OnStart;
        }

        private void OnDisable()
        {
            TrainingManager.OnTrainingTopStart -= OnStart;
        }

        private void OnDestroy()
        {
            if (trainingTop == this)
            {
                trainingTop = null;
            }
        }

        private void OnStart()
        {
            trainingTop = this;
            enemyDeckIndex = -1;
            helpDeckIndex = null;
            BattleManagerUnit.battleManager.FriendUseFlag = false;

            selfDeckController.OnStart(TrainingManager.trainingManager.battle_self_data, TrainingManager.trainingManager.user_deck_list);
            supportListController.SetSupportDisplayType(DeckConst.DisplayDeckType.LEADER);
            enemyListController.SetEnemyDisplayType(DeckConst.DisplayDeckType.LEADER);

            supportDeckController.gameObject.SetActive(false);
            enemyDeckController.gameObject.SetActive(false);
            startButton.isEnabled = false;

            EventDelegate.Set(startButton.onClick, OnTapStart);
            EventDelegate.Set(noSupportButton.onClick, OnTapNoSupport);
        }

        /// <summary>
        /// Called from the enemy list with the enemy's list index.
        /// </summary>
        public void OnEnemySelected(int enemyIndex)
        {
            enemyDeckIndex = enemyIndex;
            enemyDeckController.gameObject.SetActive(true);
            enemyDeckController.SetEnemyDisplayType(DeckConst.DisplayDeckType.DECK);
            startButton.isEnabled = true;
        }

        /// <summary>
        /// Called from the helper list with the helper's list index.
        /// </summary>
        public void SetSelectedSupport(int supportIndex)
        {
            helpDeckIndex = supportIndex;
            BattleManagerUnit.battleManager.FriendUseFlag = true;
            supportDeckController.gameObject.SetActive(true);
            supportDeckController.SetSupportDisplayType(DeckConst.DisplayDeckType.DECK);
        }

        private void OnTapNoSupport()
        {
            helpDeckIndex = null;
            BattleManagerUnit.battleManager.FriendUseFlag = false;
            supportDeckController.gameObject.SetActive(true);
            supportDeckController.SetSupportDisplayType(DeckConst.DisplayDeckType.DECK);
        }

        private void OnTapStart()
        {
            if (enemyDeckIndex < 0)
            {
                return;
            }
            TrainingManager.trainingManager.GoToNextScene(selfDeckController.currentIndex, helpDeckIndex, enemyDeckIndex);
        }
    }
}
