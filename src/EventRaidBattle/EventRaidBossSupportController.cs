/*
 * Rebuilds the helper list. Old cells are detached and destroyed, and one cell is made per helper
 * with its name, damage text from a template and card thumbnail. The grid is then laid out and the
 * scroll view sent back to its start; a null list leaves the view empty.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EventRaidBattle
{
	/// <summary>
	/// ボス戦の協力者一覧: one cell per helper with the helper's name, card and damage.
	/// </summary>
	public class EventRaidBossSupportController : MonoBehaviour
	{
		[SerializeField]
		private UIScrollView scrollView;

		[SerializeField]
		private UIGrid supportGrid;

		/// <summary>協力者1人分のPrefab（Label_UserName, Label_Damage, Texture_Card を持つ）</summary>
		[SerializeField]
		private GameObject supportCellPrefab;

		private List<GameObject> cellList = new List<GameObject>();

		public void OnStart( List<EventRaidFriendInfo> friendInfoList )
		{
			foreach( var cell in cellList ) {
				cell.transform.parent = null;
				Destroy( cell );
			}
			cellList.Clear();

			if( friendInfoList != null ) {
				for( int i = 0; i < friendInfoList.Count; i++ ) {
					var friendInfo = friendInfoList[ i ];
					var cell = NGUITools.AddChild( supportGrid.gameObject, supportCellPrefab );
					cell.name = "Support_" + i;
					cell.transform.Find( "Label_UserName" ).GetComponent<UILabel>().text = friendInfo.user_name;
					cell.transform.Find( "Label_Damage" ).GetComponent<UILabel>().text =
						string.Format( SingletonBehaviour<ExternalTextController>.Instance.GetText( "eventraid_label_total_damage" ), friendInfo.attack_damage );
					// Helpers with card id 0 get no image load.
					if( friendInfo.card_id != 0 ) {
						SingletonBehaviour<ImageLoader>.Instance.LoadCardImage( ImageLoader.CardImageType.THUMB_SQUARE, cell.transform.Find( "Texture_Card" ).GetComponent<UITexture>(), friendInfo.card_id );
					}
					cellList.Add( cell );
				}
			}

			// Runs even with no helpers, so the view is reset after clearing.
			supportGrid.Reposition();
			scrollView.ResetPosition();
		}
	}
}
