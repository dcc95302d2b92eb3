// The scenes' root objects, which the engine would load from scene files: each scene gets the UI root,
// its AttachSceneController and its units on placeholder objects, and the button wiring of its content.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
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

		/// <summary>Prefab content that the game's code reads beyond what a placeholder makes.</summary>
		static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>
		{
			{ "ScriptPopup", ScriptPopup },
		};

		static Scenes()
		{
			AddDownloads(builders, prefabs);
			AddPowerUp(builders, prefabs);
			AddCraft(builders, prefabs);
			AddGachaFriends(builders, prefabs);
			AddBattle(builders, prefabs);
			AddEvents(builders, prefabs);
			AddPresentBox(builders, prefabs);
			AddShop(builders, prefabs);
			AddHome(builders, prefabs);
			AddDeck(builders, prefabs);
			AddGacha(builders, prefabs);
			AddEventDownload(builders, prefabs);
		}

		public static void RegisterAll()
		{
			foreach (var pair in builders) EngineLoop.AddScene(pair.Key, () => { Boot(); pair.Value(); });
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

		/// <summary>What the boot scene leaves alive for every scene: the sound manager and the pause controller, made once.</summary>
		static void Boot()
		{
			if (!Sound.SceneSoundManager.instance) new GameObject("SceneSoundManager").AddComponent<Sound.SceneSoundManager>();
			if (!UnityEngine.Object.FindObjectOfType<ApplicationPauseController>())
			{
				GameObject pause = new GameObject("ApplicationPauseController");
				UnityEngine.Object.DontDestroyOnLoad(pause);
				pause.AddComponent<ApplicationPauseController>();
			}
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

		/// <summary>A serialized field that the scene file fills (an array, a prefab, a link).</summary>
		static void Set(object target, string field, object value)
		{
			FieldOf(target.GetType(), field).SetValue(target, value);
		}

		static T Get<T>(object target, string field)
		{
			return (T)FieldOf(target.GetType(), field).GetValue(target);
		}

		/// <summary>The field of the type or of a base type (a base's private field too).</summary>
		static FieldInfo FieldOf(Type type, string field)
		{
			return type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) ?? FieldOf(type.BaseType, field);
		}

		/// <summary>A prefab field: a prefab asset, not an object of the scene (none without a name).</summary>
		static void Prefab(Component owner, string field, string name)
		{
			UnityEngine.Object.DestroyImmediate(Get<GameObject>(owner, field));
			Set(owner, field, name == null ? null : GameObject.Placeholder(name, false));
		}

		static UIButton[] Buttons(Component parent, string name)
		{
			return new[] { parent.transform.Find(name).GetComponent<UIButton>() };
		}

		/// <summary>The popup's views lie on its panel.</summary>
		static void OnPanel(Component popup, string panel)
		{
			Transform on = popup.transform.Find(panel);
			foreach (Transform child in popup.transform) if (child != on) child.SetParent(on, false);
		}

		/// <summary>Puts the objects of the named fields (or the given components) under the object of the parent field.</summary>
		static void Nest(Component owner, string parentField, params object[] children)
		{
			Transform parent = ObjectOf(Get<object>(owner, parentField)).transform;
			foreach (object child in children)
				ObjectOf(child is string ? Get<object>(owner, (string)child) : child).transform.SetParent(parent, false);
		}

		static void Hide(Component owner, params string[] fields)
		{
			foreach (string field in fields) ObjectOf(Get<object>(owner, field)).SetActive(false);
		}

		static GameObject ObjectOf(object value)
		{
			return value is Component ? ((Component)value).gameObject : (GameObject)value;
		}

		/// <summary>The card detail: its labels and buttons sit under its root, which it hides until it shows a card.</summary>
		static CardDetail.CardDetailUnit DetailUnit(GameObject root)
		{
			CardDetail.CardDetailUnit detail = Unit<CardDetail.CardDetailUnit>(root, "CardDetailUnit");
			Transform detailRoot = detail.transform.Find("detailRoot");
			foreach (Transform part in detail.transform.Cast<Transform>().Where(part => part != detailRoot).ToArray()) part.SetParent(detailRoot, false);
			return detail;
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
