// Scene and prefab content of the card data and the power-up scene (issue 5).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		static void AddPowerUp(Dictionary<string, Action> scenes, Dictionary<string, Func<GameObject>> prefabs)
		{
		}
	}
}
