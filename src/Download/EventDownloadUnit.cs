using System.Collections.Generic;

namespace Download
{
	/// <summary>
	/// The event download scenes' unit: once the DownloadUnit has fetched the event's group (or
	/// found nothing to fetch), it moves on to the event's top with the parameters this scene was
	/// given.
	/// </summary>
	public class EventDownloadUnit : AttachUnitBehaviour {
		private static readonly Dictionary<SceneNameType, SceneNameType> eventTops = new Dictionary<SceneNameType, SceneNameType> {
			{ SceneNameType.EVENT_RAID_DL, SceneNameType.EVENT_RAID_TOP },
			{ SceneNameType.EVENT_ARENA_DL, SceneNameType.EVENT_ARENA_TOP },
			{ SceneNameType.EVENT_QUEST_DL, SceneNameType.EVENT_QUEST_TOP },
		};

		public override void OnExclusion () {
			base.OnExclusion ();
			OffExclusion ();
		}

		public void OnDownloadFinished (bool downloaded) {
			controller.GotoScene (eventTops [controller.CurrentScene], controller.SceneParamSet, true, SceneTransition.FadeAnimationType.FADE_BLACK);
		}
	}
}
