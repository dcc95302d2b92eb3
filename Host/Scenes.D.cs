// Scene and prefab content of the gacha, present box, friends, collection and home (issues 8 and 9).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		static void AddGachaFriends(Dictionary<string, Action> scenes, Dictionary<string, Func<GameObject>> prefabs)
		{
		}
	}
}
