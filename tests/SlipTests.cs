using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Plain slips that gave wrong results, each shown through the game's own code.</summary>
public class SlipTests {
	static string GetText(string path) { return GameObject.Find(path).GetComponent<Text>().text; }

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
		// The saved cell (2,2) and its neighbours hold events, all but (3,3).
		string world = GameRun.NewDevice();
		foreach (string f in Directory.GetFiles(GameRun.SampleWorld, "*.json", SearchOption.AllDirectories)) {
			string to = Path.Combine(world, Path.GetRelativePath(GameRun.SampleWorld, f));
			Directory.CreateDirectory(Path.GetDirectoryName(to));
			File.Copy(f, to);
		}
		int[] events = new int[25];
		events[0 + 4 * 5] = 1;
		foreach (int xy in new int[] { 12, 17, 7, 11, 13, 6, 16, 8 }) events[xy] = 2;
		File.WriteAllText(Path.Combine(world, "map/215.json"), "{\"xsize\":5,\"ysize\":5,\"mapchip\":[" + string.Join(",", new string('1', 25).ToCharArray()) +
			"],\"events\":[" + string.Join(",", events) + "],\"rotate\":[" + string.Join(",", new int[25]) + "],\"rotateEv\":[" + string.Join(",", new int[25]) + "]}");
		File.WriteAllText(Path.Combine(world, "eventTable/215.json"),
			"[{\"id\":1,\"eventActions\":[{\"action\":1,\"random\":10000,\"option\":[1,0,0,0,0,0],\"message\":[\"\"]}]}," +
			"{\"id\":2,\"eventActions\":[{\"action\":71,\"random\":10000,\"option\":[0,0,0,0,0,0],\"message\":[\"\"]}]}]");
		using (GameRun run = new GameRun(true, world)) {
			GM.MyData.setConfig(0, 2);
			GM.MyData.setConfig(1, 2);
			GM.MyData.setConfig(2, 1);
			run.Tap("main pressStart");
			Assert.True(GameRun.GC.newdungeon.active);
			Assert.Equal(3, GameRun.GC.playerScript.x);
			Assert.Equal(3, GameRun.GC.playerScript.y);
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
	}
}
