using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests.GachaFriends
{
	/// <summary>
	/// Shared setup of the gacha, present box, friend, collection and home tests: scene loads with
	/// parameters, and reads of what is on screen and of the scene's fields.
	/// </summary>
	public abstract class GachaFriendsTest : GameTest
	{
		protected static void Load(string scene, Dictionary<string, object> sceneParams)
		{
			Host.Scenes.Load(scene, sceneParams);
			Host.Program.Settle();
		}

		protected static void Settle()
		{
			Host.Program.Settle();
		}

		/// <summary>The text of the active label at the path (or name).</summary>
		protected static string Text(string path)
		{
			GameObject label = GameObject.Find(path);
			return label != null ? label.GetComponent<UILabel>().text : null;
		}

		protected static bool Shown(string path)
		{
			return GameObject.Find(path) != null;
		}

		/// <summary>Active objects with the component, in scene order.</summary>
		protected static List<T> All<T>() where T : Component
		{
			return Object.FindObjectsOfType<T>().ToList();
		}

		protected static void Tap(Component button)
		{
			Assert.True(button.gameObject.activeInHierarchy, button.name + " is hidden");
			button.gameObject.SendMessage("OnClick");
			Settle();
		}

		/// <summary>The active child at the path under the object.</summary>
		protected static GameObject Child(Component parent, string path)
		{
			Transform child = parent.transform.Find(path);
			return child != null && child.gameObject.activeInHierarchy ? child.gameObject : null;
		}

		protected static string ChildText(Component parent, string path)
		{
			return Child(parent, path).GetComponent<UILabel>().text;
		}

		/// <summary>A serialized field, as the scene file fills it.</summary>
		protected static T Get<T>(object target, string field)
		{
			return (T)Field(target, field).GetValue(target);
		}

		static FieldInfo Field(object target, string field)
		{
			for (System.Type type = target.GetType(); type != null; type = type.BaseType)
			{
				FieldInfo info = type.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
				if (info != null) return info;
			}
			throw new System.MissingFieldException(target.GetType().Name + "." + field);
		}

		/// <summary>A component on a new scene placeholder, with its fields filled.</summary>
		protected static T Make<T>(string name) where T : Component
		{
			return GameObject.Placeholder(name).AddComponent<T>();
		}

		/// <summary>The gacha effect bundle, as the data download leaves it.</summary>
		protected void EffectBundle()
		{
			Directory.CreateDirectory(Path.Combine(DataPath, "Asset"));
			File.WriteAllText(Path.Combine(DataPath, "Asset", "gacha_effect.ggl"), "bundle");
		}

		protected static string WebViewUrl()
		{
			WebViewObject view = Object.FindObjectsOfType<WebViewObject>().LastOrDefault();
			return view != null ? view.url : null;
		}
	}
}
