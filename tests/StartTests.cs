/*
 * xUnit checks that drive the game through GameRun and read the scene back. One test covers the
 * state right after start. The other taps pressStart, checks the status texts and the new dungeon,
 * then taps backToTitle and checks the panel fades.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The start and the town, from the host's start against the server stand-in.</summary>
public class StartTests {
	[Fact]
	public void StartBuildsTheOpeningFloorAndLiftsTheBlackCover() {
		// Each test builds its own GameRun inside using, so it is disposed when the test ends.
		using (GameRun run = new GameRun()) {
			Assert.Equal("Ver 1", GameObject.Find("version").GetComponent<Text>().text);
			Assert.False(GameObject.Find("menuCanvas/initBlack").active);
			Assert.True(GameRun.GC.opening);
			Assert.Equal(14, GameRun.GC.newdungeon.dungeonData.id);
			Assert.True(GameRun.GC.newdungeon.active);
			Assert.Equal(3, GameRun.Main.jobLibraryData.Count);
			Assert.Equal(3, GameRun.Main.systemDungeonlistData.Count);
		}
	}

	[Fact]
	public void PressStartShowsTheStatusAndPlaysTheTown() {
		using (GameRun run = new GameRun()) {
			run.Tap("main pressStart");
			// Texts yields "path: text" entries, so the exact "00500" padding must match.
			Assert.Contains("menuCanvas/goldPanel/baseblack/gold: 00500", run.Texts("menuCanvas/goldPanel"));
			Assert.Contains("menuCanvas/goldPanel/baseblack/silverKey: 001", run.Texts("menuCanvas/goldPanel"));
			Assert.Contains("statusPanel/heroname: Knight", run.Texts("statusPanel"));
			// Opening dungeon 14 must have been replaced by dungeon 215 after the tap.
			Assert.Equal(215, GameRun.GC.newdungeon.dungeonData.id);
			Assert.True(GameRun.GC.nowStartDungeon);
			Assert.True(GameRun.GC.nowPlaying);

			// Back to the title: the menu fades out and the title in.
			run.Tap("main backToTitle");
			// Alpha is compared exactly, so the fade must have finished within Tap.
			Assert.Equal(0f, GameObject.Find("menuPanel").GetComponent<CanvasGroup>().alpha);
			Assert.Equal(1f, GameObject.Find("menuCanvas/topPanel").GetComponent<CanvasGroup>().alpha);
		}
	}
}
