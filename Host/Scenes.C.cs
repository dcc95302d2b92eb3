// Scene and prefab content of the deck, craft, accessories, shop and recovery (issues 6 and 7).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		static void AddDeckCraftShop(Dictionary<string, Action> scenes, Dictionary<string, Func<GameObject>> prefabs)
		{
		}
	}
}
