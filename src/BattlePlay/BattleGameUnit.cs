using System.Collections;
using System.Collections.Generic;
using Battle;
using BattleConfig;
using UnityEngine;

namespace BattlePlay
{
	/// <summary>
	/// The unit of a battle being played; while one exists the back key is ignored. DisplayAnimation
	/// turns the reply's battle report into the step list and plays it step by step; the skip
	/// button ends every step at once. GoToNextScene then opens the result screen of the battle
	/// type.
	/// </summary>
	public class BattleGameUnit : MonoBehaviour
	{
		internal static BattleGameUnit battleGame;

		/// <summary>
		/// Playback steps in report order, filled by BattleGameDirectionController.
		/// </summary>
		public List<object> battleAmimationList = new List<object>();

		[SerializeField, Header("Controller")]
		private BattleGameDirectionController directionController;
		[SerializeField]
		private BattleGameEffectController effectController;

		private Step currentStep;
		private int currentStepIndex;
		private bool isPlaying;
		private bool isSceneChanged;

		private void OnEnable()
		{
			battleGame = this;
			BattleManagerUnit.OnPlayStart += OnStart;
		}

		private void OnDisable()
		{
			BattleManagerUnit.OnPlayStart -= OnStart;
		}

		private void OnDestroy()
		{
			if (battleGame == this)
			{
				battleGame = null;
			}
		}

		/// <summary>
		/// The play screen is up while the reply is awaited; the skip buttons stay hidden until the
		/// playback starts.
		/// </summary>
		private void OnStart()
		{
			battleGame = this;
			isSceneChanged = false;
			SetSkipButtons(false);
			if (effectController != null)
			{
				effectController.LoadBattleAtlas();
			}
		}

		/// <summary>
		/// Builds the step list from the report and starts playing it.
		/// </summary>
		public void DisplayAnimation(BattlePlayResponseData responseData)
		{
			if (effectController != null && BattleGameEffectController.effectController == null)
			{
				BattleGameEffectController.effectController = effectController;
			}
			if (directionController == null)
			{
				directionController = gameObject.AddComponent<BattleGameDirectionController>();
			}
			directionController.OnStart(responseData);
			SetSkipButtons(true);
			StartCoroutine(PlayAnimation());
		}

		private IEnumerator PlayAnimation()
		{
			isPlaying = true;
			currentStepIndex = 0;
			yield return StartCoroutine(PlayRest());
		}

		/// <summary>
		/// Skip button: every step left, the one playing included, is put in its end state, then
		/// the result screen opens.
		/// </summary>
		public void OnTapSkip()
		{
			if (!isPlaying)
			{
				return;
			}
			StopAllCoroutines();
			isPlaying = false;
			for (int i = currentStepIndex; i < battleAmimationList.Count; i++)
			{
				Step step = battleAmimationList[i] as Step;
				if (step != null)
				{
					step.Skip();
				}
			}
			currentStep = null;
			GoToNextScene();
		}

		/// <summary>
		/// VS skip button: ends only the VS step, and the playback goes on with the next step.
		/// </summary>
		public void OnTapVsSkip()
		{
			if (currentStep is Step_Vs)
			{
				StopAllCoroutines();
				currentStep.Skip();
				currentStepIndex++;
				StartCoroutine(PlayRest());
			}
		}

		private IEnumerator PlayRest()
		{
			for (; currentStepIndex < battleAmimationList.Count; currentStepIndex++)
			{
				currentStep = battleAmimationList[currentStepIndex] as Step;
				if (currentStep == null)
				{
					continue;
				}
				yield return StartCoroutine(currentStep.Play());
			}
			currentStep = null;
			isPlaying = false;
			GoToNextScene();
		}

		/// <summary>
		/// Opens the result screen: the girls battle result for girls battles, the raid result for
		/// raid bosses, the standard result otherwise. Runs once per battle.
		/// </summary>
		public void GoToNextScene()
		{
			if (isSceneChanged)
			{
				return;
			}
			isSceneChanged = true;
			SetSkipButtons(false);
			switch (BattleManagerUnit.battleManager.nowBattleType)
			{
				case NowBattleType.GIRLS:
					BattleManagerUnit.battleManager.ChangeBattlePhase(BattlePlayType.GIRLS_BATTLE_RESULT);
					break;
				case NowBattleType.EVENT_RAIDBOSS:
					BattleManagerUnit.battleManager.ChangeBattlePhase(BattlePlayType.EVENT_RESULT);
					break;
				default:
					BattleManagerUnit.battleManager.ChangeBattlePhase(BattlePlayType.BATTLE_RESULT);
					break;
			}
		}

		private void SetSkipButtons(bool active)
		{
			SetSkipButton(BattleAnimationConst.BUTTON_SKIP, active, OnTapSkip);
			SetSkipButton(BattleAnimationConst.BUTTON_VS_SKIP, active, OnTapVsSkip);
		}

		private void SetSkipButton(string path, bool active, EventDelegate.Callback callback)
		{
			Transform button = transform.Find(path);
			if (button == null)
			{
				return;
			}
			button.gameObject.SetActive(active);
			UIButton uiButton = button.GetComponent<UIButton>();
			if (uiButton != null)
			{
				EventDelegate.Set(uiButton.onClick, callback);
			}
		}
	}
}
