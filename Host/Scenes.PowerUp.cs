// Scene content of the power-up scene and its three effect scenes.
using System;
using System.Collections.Generic;
using CardPowerUp;
using CardPowerUp.Effect;
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		static void AddPowerUp(Dictionary<string, Action> scenes, Dictionary<string, Func<GameObject>> prefabs)
		{
			scenes["POWER_UP"] = BuildPowerUp;
			scenes["Card_PowerUp_Experience"] = BuildExperienceEffect;
			scenes["Card_PowerUp_Evolution"] = BuildEvolutionEffect;
			scenes["Card_PowerUp_LimitOver"] = BuildLimitOverEffect;
		}

		/// <summary>The power-up page with its panels, the card detail over it, and the UI camera.</summary>
		static void BuildPowerUp()
		{
			GameObject root = Root();
			root.ChildPlaceholder("Camera(UI)").AddComponent<UICamera>();
			CardPowerUpPageUnit page = Unit<CardPowerUpPageUnit>(root, "CardPowerUpPageUnit");
			DetailUnit(root);
			// The material lists pick several cards, up to ten.
			foreach (CardSelectorListController list in new[] { page.cardExperiencePanelController.materialCardListController, page.cardLimitOverPanelController.materialCardListController })
			{
				list.multiSelectMode = true;
				list.maxSelectCount = 10;
			}
			page.cardExperiencePanelController.materialCardListController.showSkillLvUPRate = true;
			page.cardLimitOverPanelController.materialCardListController.showLimitOverUpLevel = true;
			// The lists' tile and sort-popup prefabs; no list here has a first-cell button.
			foreach (CardSelectorListController list in page.GetComponentsInChildren<CardSelectorListController>(true))
			{
				Prefab(list, "itemPrefab", "itemPrefab");
				Prefab(list, "sortPopupPrefab", "sortPopupPrefab");
				Prefab(list, "firstCellButtonPrefab", null);
			}
			// Only the base-card list shows at first.
			foreach (Component hidden in new Component[] { page.cardPowerUpPanelController, page.cardExperiencePanelController, page.cardEvolutionPanelController,
				page.cardLimitOverPanelController, page.cardExperiencePanelController.experienceConfirmPopupController, page.cardLimitOverPanelController.limitOverConfirmPopupController })
				hidden.gameObject.SetActive(false);
		}

		/// <summary>The training effect: material slots, and the skip and next taps over the screen.</summary>
		static void BuildExperienceEffect()
		{
			EffectController effect = EffectRoot<EffectController>();
			MaterialSlots(effect._MaterialCardPanel);
			TapScreen(effect._tapScreen_Skip, effect.OnSkip);
			TapScreen(effect._tapScreen_GoNext, effect.OnTapGoNext);
		}

		/// <summary>The evolution effect: six rarity stars with the path they move in along, material slots (thumbnail, glitter, copies) that animate, skip and next taps.</summary>
		static void BuildEvolutionEffect()
		{
			EffectController_Awake effect = EffectRoot<EffectController_Awake>();
			effect._stars = new GameObject[6];
			for (int i = 0; i < effect._stars.Length; i++)
			{
				effect._stars[i] = effect._Panel_Star.gameObject.ChildPlaceholder("Star" + i);
				effect._stars[i].SetActive(false);
			}
			iTweenPath starPath = effect._Panel_Star.gameObject.AddComponent<iTweenPath>();
			starPath.pathName = "StarAppearPath";
			starPath.nodes.AddRange(new[] { new Vector3(0, -200, 0), Vector3.zero });
			foreach (MaterialCardController slot in MaterialSlots(effect._MaterialCardPanel))
			{
				slot.gameObject.ChildPlaceholder("Texture").AddComponent<UITexture>();
				slot.gameObject.ChildPlaceholder("Kira");
				slot.gameObject.ChildPlaceholder("Copies");
				slot.gameObject.AddComponent<Animation>().clip = new AnimationClip { name = "MaterialCard" };
			}
			TapScreen(effect.gameObject.ChildPlaceholder("TapScreen_Skip"), effect.OnSkip).SetActive(true);
			TapScreen(effect._tapScreen_GoNext, effect.OnTap1);
		}

		static void BuildLimitOverEffect()
		{
			EffectController_LimitOver effect = EffectRoot<EffectController_LimitOver>();
			MaterialSlots(effect._MaterialCardPanel);
			TapScreen(effect._tapScreen_GoNext, effect.OnTapGoNext);
		}

		/// <summary>An effect scene's root, which the page waits for until the effect destroys it.</summary>
		static T EffectRoot<T>() where T : Component
		{
			return GameObject.Placeholder("Effect_Root").AddComponent<T>();
		}

		/// <summary>Ten slots for material cards in the effect's grid; the effect hides the unused ones.</summary>
		static List<MaterialCardController> MaterialSlots(GameObject panel)
		{
			var slots = new List<MaterialCardController>();
			for (int i = 0; i < 10; i++) slots.Add(panel.ChildPlaceholder("MatCard" + i).AddComponent<MaterialCardController>());
			return slots;
		}

		/// <summary>A full-screen tap, hidden until the effect shows it.</summary>
		static GameObject TapScreen(GameObject screen, EventDelegate.Callback onTap)
		{
			OnClick(screen.transform, onTap);
			screen.SetActive(false);
			return screen;
		}
	}
}
