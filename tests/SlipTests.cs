using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Plain slips that gave wrong results, each shown through the game's own code.</summary>
public class SlipTests {
	static string GetText(string path) { return GameObject.Find(path).GetComponent<Text>().text; }

	[Fact]
	public void StatusShowsEachItemCountWithItsOwnBonus() {
		using (GameRun run = new GameRun()) {
			run.Tap("main pressStart");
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
		using (GameRun run = new GameRun()) {
			run.Tap("main pressStart");
			run.Tap("main enterDungeon 1");
			run.Tap("frontCanvas/mainDialog clickOK");
			run.Tap("main clickDungeonList 0");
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
}
