/*
 * Builds the training top screen when BattleManagerUnit raises OnGirlsBattleTopStart. OnStart
 * registers the static instance, keeps the object across scene loads, clears the children of
 * TR_Panel, adds the TrainingTopUnit prefab, copies the response lists in GetTrainingData and only
 * then raises OnTrainingTopStart, so subscribers see the filled lists. GoToNextScene builds
 * BattleData from the chosen deck, helper and enemy indexes and sends it to the training play API.
 */
using UnityEngine;
using System.Collections.Generic;
using BattlePointRecovery;

/// <summary>
/// Builds the training top UI under TR_Panel when BattleManagerUnit raises OnGirlsBattleTopStart. It also
/// keeps the response lists and assembles the play request.
/// </summary>
public class TrainingManager : AttachUnitChildBehaviour
{
    /// <summary>
    /// Found with GameObject.Find, which returns only active objects, so the panel must exist and
    /// be active when OnStart runs.
    /// </summary>
    private string TRAINING_PARENT_PATH = "TR_Panel";

    /// <summary>
    /// Set in OnStart rather than in OnEnable, and cleared in OnDestroy.
    /// </summary>
    internal static TrainingManager trainingManager;
    public Battle.BattleSelfData battle_self_data = new Battle.BattleSelfData();
    public List<Battle.UserCardDeckList> user_deck_list = new List<Battle.UserCardDeckList>();
    public List<Battle.EnemyList> enemy_list = new List<Battle.EnemyList>();
    public List<Battle.HelpUserList> help_user_list = new List<Battle.HelpUserList>();

    GameObject parentObject;

    /// <summary>
    /// Replaced on each call to GetBattleStartData and sent by GoToNextScene.
    /// </summary>
    private Dictionary<string, int?> BattleData = new Dictionary<string,int?>(){};

    public int crystalId;

    public List<RecoveryItemList> itemList = new List<RecoveryItemList> { };

    // TrainingTopStart Event (initialize popup resource process)
    public delegate void EventHandler();
    /// <summary>
    /// OnStart calls Invoke without a null check, so a subscriber must be attached before OnStart
    /// runs.
    /// </summary>
    public static event TrainingManager.EventHandler OnTrainingTopStart;
    public static event TrainingManager.EventHandler OnSupportChoice;
    public static event TrainingManager.EventHandler OnSetDeck;

    private void OnEnable()
    {
        Battle.BattleManagerUnit.OnGirlsBattleTopStart += OnStart;
    }

    private void OnDisable()
    {
        Battle.BattleManagerUnit.OnGirlsBattleTopStart -= OnStart;
    }

    private void OnStart()
    {
        trainingManager = this;

        DontDestroyOnLoad(gameObject);

        parentObject = GameObject.Find(TRAINING_PARENT_PATH);

        //既に生成されているGUIオブジェクトを破棄
        foreach (Transform child in parentObject.transform)
        {
            Destroy(child.gameObject);
        }

        //unusedリソースを解放
        Resources.UnloadUnusedAssets();

        //GUIオブジェクトを作成
        GameObject resource;

        resource = (GameObject)Resources.Load("PhasePrefabs/TrainingTopUnit");
        // NGUITools.AddChild instantiates the prefab under the panel.
        NGUITools.AddChild(parentObject, resource);

        GetTrainingData();
        OnTrainingTopStart.Invoke();
    }

    private void GetTrainingData()
    {
        Battle.BattleTopResponseData result = new Battle.BattleTopResponseData();

        // With no response data the lists, crystalId and itemList keep their previous values.
        if (Battle.BattleManagerUnit.battleManager.battleTopResponseData != null)
        {
            result = Battle.BattleManagerUnit.battleManager.battleTopResponseData;
        }
        else
        {
            return;
        }

        if (result.user_card_deck_list == null)
        {
            user_deck_list = new List<Battle.UserCardDeckList>();
        }
        else
        {
            user_deck_list = result.user_card_deck_list;
        }
        if (result.battle_self_data == null)
        {
            battle_self_data = new Battle.BattleSelfData();
        }
        else
        {
            battle_self_data = result.battle_self_data;
            // itemList and crystalId change only when the response has self data.
            if (battle_self_data.recovery_count == null)
            {
                itemList = new List<RecoveryItemList> { };
            }
            else
            {
                itemList = battle_self_data.recovery_count;
            }
            crystalId = battle_self_data.recovery_crystal_category_id;
        }

        if (result.enemy_list == null)
        {
            enemy_list = new List<Battle.EnemyList>();
        }
        else
        {
            enemy_list = result.enemy_list;
        }
        if (result.help_user_list == null)
        {
            help_user_list = new List<Battle.HelpUserList>();
        }
        else
        {
            help_user_list = result.help_user_list;
        }
    }

    private void OnDestroy()
    {
        trainingManager = null;
        Destroy(gameObject);
    }

    /// <summary>
    /// TopSceneに戻る処理
    /// </summary>
    public void GoToBattleTop()
    {
        Battle.BattleManagerUnit.battleManager.ChangeBattlePhase(BattleConfig.BattlePlayType.TOP);
    }

    /// <summary>
    /// 次のシーンに移動する処理
    /// </summary>
    /// <param name="helpIndex">Help index.</param>
    /// <param name="enemyIndex">Enemy index.</param>
    public void GoToNextScene(int selfIndex, int? helpIndex, int enemyIndex)
    {
        // BattleData must be rebuilt before the request, since SetRequestData sends that field.
        GetBattleStartData(selfIndex, helpIndex, enemyIndex);
        Battle.BattleManagerUnit.battleManager.SetRequestData(BattleData, "battle_training_play_api");
    }

    /// <summary>
    /// バトルに行くために必要なデータをデータリストに入れるメソッド
    /// </summary>
    /// <param name="helpIndex">Help index.</param>
    /// <param name="enemyIndex">Enemy index.</param>
    private void GetBattleStartData(int selfIndex, int? helpIndex, int enemyIndex)
    {
        Dictionary<string, int?> Send = new Dictionary<string, int?>();
        int self_deck_id = user_deck_list[selfIndex].deck_id;
        int? help_deck_id, help_user_id;
        // Without a helper, both help ids are sent as null, but their keys are still present.
        // Example: selfIndex 0, no helpIndex, enemyIndex 2 sends deck 0's id, two nulls and the
        // user id of enemy 2.
        if(helpIndex.HasValue)
        {
            int index = helpIndex.Value;
            help_user_id = help_user_list[index].help_user_data.help_user_id;
            help_deck_id = help_user_list[index].help_deck_data.help_deck_id;
        }
        else
        {
            help_deck_id = null;
            help_user_id = null;
        }
        int enemy_user_id = enemy_list[enemyIndex].enemy_user_data.enemy_user_id;

        Send.Add("self_deck_id", self_deck_id);
        Send.Add("help_deck_id", help_deck_id);
        Send.Add("help_user_id", help_user_id);
        Send.Add("enemy_user_id", enemy_user_id);

        BattleData = Send;
    }
}
