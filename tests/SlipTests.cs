using UnityEngine;
using Xunit;
using static GameRun;

/// <summary>Plain slips that gave wrong results, each shown through the game's own code.</summary>
public class SlipTests {

	[Fact]
	public void StatusShowsEachItemCountWithItsOwnBonus() {
		using (GameRun run = GameRun.Town()) {
			// The Knight carries 3 arrows, 2 bombs and 1 potion; effect 2 adds an arrow.
			GM.MyData.items.Add(new item(2, 0, new int[] { 0, 0, 1, 0 }, 0, 99, 2));
			GM.MyData.equipedItem = 0;
			run.Tap("main setStatus");
			Assert.Equal("4", GetText("statusPanel/item1tx"));
			Assert.Equal("2", GetText("statusPanel/item2tx"));
			Assert.Equal("1", GetText("statusPanel/item3tx"));

			GM.MyData.items[0].effect = 0;
			run.Tap("main setStatus");
			Assert.Equal("3", GetText("statusPanel/item1tx"));
			Assert.Equal("2", GetText("statusPanel/item3tx"));
		}
	}

	[Fact]
	public void ClearAtTheLevelCapEndsTheExpAnimation() {
		using (GameRun run = GameRun.Town()) {
			run.EnterFloor(0);
			ownedHero hero = GM.MyData.getCurrentHero();
			hero.level = GM.MAXLEVEL;
			hero.exp = GM.MAXLEVEL * GM.MAXLEVEL + 99;
			foreach (string d in new string[] { "right", "right", "up", "up", "up", "down", "left", "left",
				"up", "up", "up", "up", "up", "left", "left", "left", "up", "up", "up" }) run.Tap("swipe " + d);
			run.Tap("gameController closeDialogue");
			Assert.Equal(GM.MAXLEVEL, hero.level);
			Assert.Equal(0, hero.exp);
			Assert.True(GameObject.Find("clearPanel/OK").active);
		}
	}

	[Fact]
	public void ReturningToTheTownTriesEveryNeighbourOfTheSavedCell() {
		// The saved cell (2,2) and its neighbours hold events, all but (3,3); then all nine, and
		// the hero comes back to the saved cell.
		foreach (int free in new int[] { 18, -1 }) {
			int[] events = new int[25];
			events[0 + 4 * 5] = 1;
			foreach (int xy in new int[] { 12, 17, 7, 11, 13, 6, 16, 8, 18 }) events[xy] = xy == free ? 0 : 2;
			string world = GameRun.World("map/215.json", GameRun.Map(5, 5, events),
				"eventTable/215.json", GameRun.Events(new int[] { 1, 1 }, new int[] { 71 }));
			using (GameRun run = new GameRun(true, world)) {
				GM.MyData.setConfig(0, 2);
				GM.MyData.setConfig(1, 2);
				GM.MyData.setConfig(2, 1);
				run.Tap("main pressStart");
				Assert.True(GameRun.GC.newdungeon.active);
				Assert.Equal(free == -1 ? 2 : 3, GameRun.GC.playerScript.x);
				Assert.Equal(free == -1 ? 2 : 3, GameRun.GC.playerScript.y);
			}
		}
	}

	[Fact]
	public void AMonsterFleesAwayFromAHeroAboveIt() {
		using (GameRun run = GameRun.Town()) {
			run.EnterFloor(0);
			monsterController slime = GameRun.GC.newdungeon.monster[0];
			slime.monsterLib.safeDistance = 1;
			slime.monsterLib.attackmethod = 0;
			foreach (string d in new string[] { "up", "up", "up", "up", "up", "right", "right", "down", "down" }) run.Tap("swipe " + d);
			Assert.Equal(5, GameRun.GC.playerScript.y);
			run.Tap("wait 2");
			Assert.Equal(5, slime.x);
			Assert.Equal(7, slime.y);
		}

		// A sleeping slime that keeps 3 cells away, asked each time the hero above it comes
		// closer: it faces away, down, whichever side of its column he is on.
		string world = GameRun.World("eventTable/101.json", GameRun.SampleFile("eventTable/101.json").Replace("\"action\":2,\"random\":10000,\"option\":[0,0,0,0,0,0", "\"action\":2,\"random\":10000,\"option\":[0,0,0,0,0,9"),
			"enemy.json", GameRun.SampleFile("enemy.json").Replace("\"safeDistance\":0", "\"safeDistance\":3"));
		using (GameRun run = GameRun.Town(world)) {
			run.EnterFloor(0);
			monsterController slime = GameRun.GC.newdungeon.monster[0];
			foreach (string d in new string[] { "up", "up", "up", "up", "up", "right", "right", "right" }) run.Tap("swipe " + d);
			slime.gameObject.SendMessage("checkSafeRange");
			Assert.Equal(0, slime.direction);
			run.Tap("swipe down");
			Assert.Equal(4, GameRun.GC.playerScript.y);
			slime.gameObject.SendMessage("checkSafeRange");
			Assert.Equal(0, slime.direction);
		}
	}
}
