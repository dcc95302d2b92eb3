/*
 * Turns a press and release on the banner into carousel actions, reaching the banner controller
 * through GirlsBattleTopUnit.girlsBattleTop. A press records the pointer and sets isScrollFlag,
 * which pauses auto sliding. On release the pointer movement is classified: a mainly horizontal
 * drag of more than 35 pixels slides, a small movement taps, and a larger vertical drag does
 * neither. FlickOff then clears the pause.
 */
using UnityEngine;


namespace BattleCommon
{
	public class BattleBannerFlickController : MonoBehaviour
	{
		private bool isFlick = false;

		private bool isClick = false;
		private Vector3 touchStartPos = Vector3.zero;
		private Vector3 touchEndPos = Vector3.zero;
		private int direction = 0;

		public void OnPress(bool isDown)
		{
			if (isDown)
			{
				isFlick = true;
				touchStartPos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, Input.mousePosition.z);
				GirlsBattle.GirlsBattleTopUnit.girlsBattleTop.battleBannerController.isScrollFlag = true;
			}
			else
			{
				touchEndPos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, Input.mousePosition.z);

				if (IsFlick())
				{
					float disX = touchEndPos.x - touchStartPos.x;
					float disY = touchEndPos.y - touchStartPos.y;

					if( Mathf.Abs(disY) < Mathf.Abs(disX) )
					{
						// Dragging right by 50 pixels calls OnArrowLeft, so the previous banner
						// slides in from the left.
						if (35f < disX)
						{
							GirlsBattle.GirlsBattleTopUnit.girlsBattleTop.battleBannerController.OnArrowLeft();
						}
						else if (-35f > disX)
						{
							GirlsBattle.GirlsBattleTopUnit.girlsBattleTop.battleBannerController.OnArrowRight();
						}
						else
						{
							GirlsBattle.GirlsBattleTopUnit.girlsBattleTop.battleBannerController.OnTap();
						}
					}
					else if( Mathf.Abs(disX) < Mathf.Abs(disY) )
					{
						// A mainly vertical movement within 35 pixels still counts as a tap.
						if ( -35f < disY && disY < 35f )
						{
							GirlsBattle.GirlsBattleTopUnit.girlsBattleTop.battleBannerController.OnTap();
						}
						else
						{
							GirlsBattle.GirlsBattleTopUnit.girlsBattleTop.battleBannerController.isScrollFlag = false;
						}
					}
					else
					{
						// Equal movement on both axes, including no movement at all, is treated as
						// a tap.
						GirlsBattle.GirlsBattleTopUnit.girlsBattleTop.battleBannerController.OnTap();
					}
				}
				FlickOff();
			}
		}

		public void FlickOff()
		{
			isFlick = false;
			GirlsBattle.GirlsBattleTopUnit.girlsBattleTop.battleBannerController.isScrollFlag = false;
		}

		public bool IsFlick()
		{
			return isFlick;
		}
	}
}
