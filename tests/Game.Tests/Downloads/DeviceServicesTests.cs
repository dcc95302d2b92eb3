using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests.Downloads
{
	public class DeviceServicesTests : DownloadsTest
	{
		const int ReturnPush = PlatformPlugin.LocalPushType.PUSHTYPE_RETURN_USER;

		/// <summary>The engine's pause message, to every object as Unity sends it.</summary>
		static void Pause(bool paused)
		{
			foreach (Transform root in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).ToArray())
				root.gameObject.BroadcastMessage("OnApplicationPause", paused);
		}

		[Fact]
		public void PausingStoresTheTimeAndReservesTheReturnPushWhichResumingCancels()
		{
			LoadQuietScene("{\"tutorial\":5,\"revival_push_date\":86400}");
			ApplicationPauseController controller = SingletonBehaviour<ApplicationPauseController>.Instance;
			Host.Program.Settle();

			Pause(true);
			Assert.Equal(86400, PlatformPlugin.reservedPushes[ReturnPush].Value);
			Assert.Equal("Your team is waiting for you. Come back and play!", PlatformPlugin.reservedPushes[ReturnPush].Key);
			Assert.InRange((DateTime.Now - controller.GetPausedTime()).TotalSeconds, 0, 5);

			Pause(false);
			Assert.False(PlatformPlugin.reservedPushes.ContainsKey(ReturnPush));
		}

		[Fact]
		public void WithoutAReturnDatePausingReservesNoPush()
		{
			LoadQuietScene("{\"tutorial\":5,\"revival_push_date\":0}");
			Assert.NotNull(SingletonBehaviour<ApplicationPauseController>.Instance);
			PlatformPlugin.ReserveLocalPush("an earlier one", 60, ReturnPush);

			Pause(true);

			Assert.False(PlatformPlugin.reservedPushes.ContainsKey(ReturnPush));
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

		[Fact]
		public void PurchaseObjectReportsNothingPurchasedAndAFailedPurchaseUnlessATestMarksItBought()
		{
			PurchaseObject purchase = new GameObject("PurchaseObject").AddComponent<PurchaseObject>();
			string owned = null, answer = null;
			bool? bought = null;

			purchase.CallPluginCheckPurchased(new[] { "coin_100" }, (json, ok) => owned = json);
			Host.Program.Settle();
			purchase.CallPluginStartPurchase("coin_100", "t-1", (json, ok) => { answer = json; bought = ok; });
			Host.Program.Settle();
			Assert.Equal("[]", owned);
			Assert.False(bought);
			Assert.Contains("not purchased", answer);

			PurchasePlugin.purchased.Add("coin_100");
			try
			{
				purchase.CallPluginStartPurchase("coin_100", "t-2", (json, ok) => bought = ok);
				Host.Program.Settle();
				Assert.True(bought);
			}
			finally
			{
				PurchasePlugin.purchased.Clear();
			}
		}
	}
}
