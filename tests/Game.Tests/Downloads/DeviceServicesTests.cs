using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests.Downloads
{
	public class DeviceServicesTests : DownloadsTest
	{
		/// <summary>The engine's pause message, to every object as Unity sends it.</summary>
		static void Pause(bool paused)
		{
			foreach (Transform root in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).ToArray())
				root.gameObject.BroadcastMessage("OnApplicationPause", paused);
		}

		[Fact]
		public void PausingStoresThePauseTime()
		{
			LoadQuietScene("{\"tutorial\":5,\"revival_push_date\":86400}");
			Assert.NotNull(SingletonBehaviour<ApplicationPauseController>.Instance);
			Host.Program.Settle();

			Pause(true);
			Assert.InRange((DateTime.Now - DateTime.Parse(PlayerPrefs.GetString("pauseTime"))).TotalSeconds, 0, 5);
		}

		[Fact]
		public void TheMenuShowsItsNewBadgesAndClearsOneOnRequest()
		{
			LoadQuietScene(menu: "{\"new_badge_info\":{\"shop\":true,\"gacha\":true,\"battle\":false,\"member\":false}}");
			GameObject menu = GameObject.Placeholder("MainMenu");
			NewBadgeController badges = menu.AddComponent<NewBadgeController>();

			badges.Init();
			Assert.True(menu.transform.Find("shopBadge").gameObject.activeSelf);
			Assert.True(menu.transform.Find("gachaBadge").gameObject.activeSelf);
			Assert.False(menu.transform.Find("battleBadge").gameObject.activeSelf);

			badges.InactiveShopBadge();
			Assert.False(menu.transform.Find("shopBadge").gameObject.activeSelf);
			badges.Init();
			Assert.False(menu.transform.Find("shopBadge").gameObject.activeSelf);
			Assert.True(menu.transform.Find("gachaBadge").gameObject.activeSelf);
		}
	}
}
