// Scene and prefab content of the home scene.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		static void AddHome(Dictionary<string, Action> scenes, Dictionary<string, Func<GameObject>> prefabs)
		{
			scenes["HOME"] = BuildHome;
		}

		/// <summary>
		/// The home scene: the unit with its guide balloon prefab (a text under each variant), the talk balloon hidden with
		/// its texts under it, the mission-clear animation whose clip calls its end, the menu's badges and the info icon;
		/// the data download (group 1) with its bar and tips on its panel; the main menu's banners with their dot prefab, arrows and flick.
		/// </summary>
		static void BuildHome()
		{
			GameObject root = Root();
			Home.HomeUnit unit = Unit<Home.HomeUnit>(root, "HomeUnit");
			Prefab(unit.homeTutorialController, "balloonPrefab", "HomeBalloon");
			GameObject balloon = Get<GameObject>(unit.homeTutorialController, "balloonPrefab");
			balloon.ChildPlaceholder("startStory").ChildPlaceholder("Label").AddComponent<UILabel>().text = "Start the story!";
			balloon.ChildPlaceholder("playTraining").ChildPlaceholder("Label").AddComponent<UILabel>().text = "Try a training battle!";
			balloon.ChildPlaceholder("playBossBattle").ChildPlaceholder("Label").AddComponent<UILabel>().text = "Challenge the boss!";
			Nest(unit.charaTalkController, "talkBalloon", "talkBalloonSprite", "talkMessage");
			Hide(unit.charaTalkController, "talkBalloon");
			Home.HomeMissionClearAnimation clear = unit.missionClearAnimation;
			UnityEngine.Object.DestroyImmediate(clear._Animator.gameObject);
			clear._Animator = clear.gameObject.AddComponent<Animator>();
			var clip = new AnimationClip { name = "MissionClear", length = 1.5f, events = new[] { new AnimationEvent { functionName = "OnAnimationEnd", time = 1.5f } } };
			clear._Animator.runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { clip } };
			Nest(Unit<Download.DownloadUnit>(root, "DownloadUnit"), "loadingPanel", "downloadProgressBarController", "downloadLargeTipsController",
				"downloadSmallTipsController", "carouselController");
			MainMenu.BannerController banners = root.GetComponentInChildren<AttachSceneController>().mainMenu.bannerController;
			Prefab(banners, "carouselPrefab", "Dot");
			GameObject arrows = Get<GameObject>(banners, "arrowObject");
			OnClick(arrows.transform.Find("ArrowLeft"), banners.OnArrowLeft);
			OnClick(arrows.transform.Find("ArrowRight"), banners.OnArrowRight);
			banners.gameObject.AddComponent<MainMenu.BannerFlickController>();
		}
	}
}
