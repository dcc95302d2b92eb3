// Scene and prefab content of the downloads, sound and popups (issues 3 and 4).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		static void AddDownloads(Dictionary<string, Action> scenes, Dictionary<string, Func<GameObject>> prefabs)
		{
		}
	}
}
