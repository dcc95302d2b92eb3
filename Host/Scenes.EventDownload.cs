// Scene content of the event download scenes: the download scene's content, with the unit that
// moves on to the event's top once the event's files are there.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		static void AddEventDownload(Dictionary<string, Action> scenes, Dictionary<string, Func<GameObject>> prefabs)
		{
			scenes["EVENT_RAID_DL"] = BuildEventDownload;
			scenes["EVENT_QUEST_DL"] = BuildEventDownload;
			scenes["EVENT_ARENA_DL"] = BuildEventDownload;
		}

		static void BuildEventDownload()
		{
			BuildDownload();
			Unit<Download.EventDownloadUnit>(GameObject.Find("UI Root"), "EventDownloadUnit");
		}
	}
}
