/*
 * Checks that the power-up popup activates itself, and that OK runs the callback and removes the
 * popup.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests.Battle
{
	public class UserPowerUpPopupTests : BattleTest
	{
		[Fact]
		public void ThePopupShowsAndOkClosesItAndCallsBack()
		{
			GameObject prefab = GameObject.Placeholder("UserPowerUpPopup");
			prefab.SetActive(false);
			BattleUserPowerUpPopupController popup = prefab.AddComponent<BattleUserPowerUpPopupController>();
			bool closed = false;

			popup.OpenPopup(() => closed = true);
			Assert.True(prefab.activeSelf);
			Assert.False(closed);

			Click("UserPowerUpPopup/buttonPositive");
			Assert.True(closed);
			// Unity's == reports a destroyed object as null.
			Assert.True(prefab == null);
		}
	}
}
