/*
 * Checks that first-clear and event bonuses each open the reward popup in turn, with their name
 * and image, before the result panel appears.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests.Battle
{
	public class RewardPopupTests : BattleTest
	{
		const string Popup = "UI Root/GetItemEffect";

		[Fact]
		public void EachKindOfBonusShowsItsNameAndImageInTurnBeforeTheResult()
		{
			TrainingResult(Play(",'perform_effects_flag_data':{'get_first_clear_reword_flag':true},'first_cleared_reword_info':["
				+ "{'item_type':'card','card_id':201,'item_name':'Aoi'},{'item_type':'item','item_name':'Ticket','item_thumbnail_image_file_name':'item/ticket.png'},"
				+ "{'item_type':'title','item_name':'Unknown'},{'item_type':'craft','item_name':'Skill book','item_thumbnail_image_file_name':'craft/book.png'}],"
				+ "'event_reword_info':[{'item_type':'accessory','accessory_id':7,'item_name':'Ribbon'}]"));

			// Four of the five bonuses are shown: the 'title' one is passed over, and the event
			// bonus follows the first-clear ones.
			foreach (string bonus in new[] { "Aoi", "Ticket", "Skill book", "Ribbon" })
			{
				Until(() => Shown(Popup), bonus);
				Assert.Equal("Special bonus!", Text(Popup + "/labelTitle"));
				Assert.Equal(bonus, Text(Popup + "/labelName"));
				UITexture image = GameObject.Find(Popup + "/textureItem").GetComponent<UITexture>();
				Until(() => image.mainTexture != null, bonus + "'s image");
				// No bonus here shows a new mark, and the result stays hidden while a bonus is on
				// screen.
				Assert.False(Shown(Popup + "/newMark"));
				Assert.False(Shown(Result + "/parent_result"));
				Host.Program.Click(Popup + "/buttonOk");
				// One frame after OK, the popup is gone.
				EngineLoop.Step();
				Assert.False(Shown(Popup));
			}

			Until(() => Shown(Result + "/parent_result"), "the result");
		}
	}
}
