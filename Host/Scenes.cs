// The scenes' root objects, which the engine would load from scene files: each scene gets the UI root,
// its AttachSceneController and its units on placeholder objects, and the button wiring of its content.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>The first scene that the game's code holds.</summary>
		public const string Default = "NAME";

		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>
		{
			{ "NAME", BuildName },
		};

		public static IEnumerable<string> Names { get { return builders.Keys; } }

		/// <summary>Prefab content that the game's code reads beyond what a placeholder makes.</summary>
		static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>
		{
			{ "ScriptPopup", ScriptPopup },
		};

		static Scenes()
		{
			AddDownloads(builders, prefabs);
			AddPowerUp(builders, prefabs);
			AddDeckCraftShop(builders, prefabs);
			AddGachaFriends(builders, prefabs);
			AddBattle(builders, prefabs);
			AddEvents(builders, prefabs);
			AddEventDownload(builders, prefabs);
		}

		public static void RegisterAll()
		{
			foreach (var pair in builders) EngineLoop.AddScene(pair.Key, pair.Value);
			foreach (var pair in prefabs) EngineLoop.AddPrefab(pair.Key, pair.Value);
		}

		/// <summary>The popup prefab: a font for each EScriptPopupFont.</summary>
		static GameObject ScriptPopup()
		{
			GameObject prefab = GameObject.Placeholder("ScriptPopup", false);
			ScriptPopupController popup = prefab.AddComponent<ScriptPopupController>();
			popup.uiFont = Enum.GetNames(typeof(EScriptPopupFont)).Select(font => prefab.ChildPlaceholder(font).AddComponent<UIFont>()).ToArray();
			return prefab;
		}

		/// <summary>Loads the scene the way the game moves between scenes, handing it its parameters.</summary>
		public static void Load(string scene, Dictionary<string, object> sceneParams = null)
		{
			GameObject boot = GameObject.Placeholder("Boot");
			AttachSceneController controller = boot.AddComponent<AttachSceneController>();
			controller.GotoScene(SceneNameUtility.GetSceneTypeByName(scene), sceneParams, true, SceneTransition.FadeAnimationType.NONE);
		}

		/// <summary>The UI root with the scene's controller; units go under the root.</summary>
		static GameObject Root()
		{
			GameObject root = GameObject.Placeholder("UI Root");
			root.AddComponent<UIRoot>();
			root.ChildPlaceholder("SceneController").AddComponent<AttachSceneController>();
			return root;
		}

		static T Unit<T>(GameObject root, string name) where T : Component
		{
			return root.ChildPlaceholder(name).AddComponent<T>();
		}

		static void OnClick(Component button, EventDelegate.Callback callback)
		{
			button.gameObject.GetComponent<UIButton>().onClick.Add(new EventDelegate(callback));
		}

		static void BuildName()
		{
			GameObject root = Root();
			Name.NameUnit unit = Unit<Name.NameUnit>(root, "NameUnit");
			unit.LastNameInput.label = unit.LastName;
			unit.FirstNameInput.label = unit.FirstName;
			unit.LastNameInput.onChange.Add(new EventDelegate(unit.OnChangeInput));
			unit.FirstNameInput.onChange.Add(new EventDelegate(unit.OnChangeInput));
			OnClick(unit.transform.Find("ButtonConfirm"), unit.OnPressConfim);
			Name.ConfirmDialog dialog = Unit<Name.ConfirmDialog>(root, "ConfirmDialog");
			OnClick(dialog.transform.Find("ButtonOk"), dialog.OnPressOK);
			OnClick(dialog.transform.Find("ButtonCancel"), dialog.OnPressCancel);
			OnClick(dialog.transform.Find("ButtonError"), dialog.OnPressCancel);
		}
	}
}
