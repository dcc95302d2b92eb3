/*
 * Declares a class with no members, so it holds no state or behaviour.
 */
using UnityEngine;

namespace FriendPopup
{
	public class FriendPopupUnitUtility
	{
	}
}
