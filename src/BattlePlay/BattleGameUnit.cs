using UnityEngine;

namespace BattlePlay
{
	/// <summary>
	/// The unit of a battle being played; while one exists the back key is ignored.
	/// </summary>
	public class BattleGameUnit : MonoBehaviour
	{
	}
}
