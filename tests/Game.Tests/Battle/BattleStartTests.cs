/*
 * Checks how the battle scene starts from its parameters. A story boss sends the boss list request
 * with the ids from the scene parameters and opens the boss lobby, while a result type opens its
 * result from the response it is handed, without any request.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests.Battle
{
	public class BattleStartTests : BattleTest
	{
		[Fact]
		public void AStoryBossStartSendsTheBossListWithItsIdsAndOpensTheBossLobby()
		{
			ReplyOk("battle_boss_list_api", BossList());

			LoadBattle("type=StoryBoss", "boss_battle_id=5", "boss_strength_id=2", "chapter_id=3");

			GameServer.ReceivedRequest sent = Assert.Single(Sent("battle_boss_list_api"));
			Assert.Equal("5", Field(sent, "boss_battle_id"));
			Assert.Equal("2", Field(sent, "boss_strength_id"));
			Assert.Equal("HP 3750", Text(Boss + "/Label_Enemy_HP"));
			Assert.Null(Object.FindObjectOfType<GirlsBattle.GirlsBattleTopUnit>());
		}

		[Fact]
		public void AResultTypeOpensItsResultAtOnceWithoutAList()
		{
			Host.Scenes.Load("BATTLE", new System.Collections.Generic.Dictionary<string, object>
			{
				{ "type", "GirlsResult" }, { "battleType", "GIRLS" }, { "response", LitJson.JsonMapper.ToObject(J(Play())) },
			});
			Host.Program.Settle();

			// No request carries an API name, so the result was built only from the response
			// parameter.
			Assert.DoesNotContain(Server.Received, r => r.Api != null);
			Assert.NotNull(Object.FindObjectOfType<GirlsBattleResultUnit>());
		}
	}
}
