// Scene and prefab content of the battle and results (issues 10 and 11).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		static void AddBattle(Dictionary<string, Action> scenes, Dictionary<string, Func<GameObject>> prefabs)
		{
		}
	}
}
