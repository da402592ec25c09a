using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameRun;

/// <summary>The dungeon on the sample world's floors, from the host's start with taps.</summary>
public class DungeonTests {
	static dungeonController Floor { get { return GameRun.GC.newdungeon; } }
	static playerController Hero { get { return GameRun.GC.playerScript; } }

	/// <summary>Starts the game and enters row n of the sample dungeon group.</summary>
	static GameRun EnterFloor(int row) {
		GameRun run = GameRun.Town();
		run.EnterFloor(row);
		return run;
	}

	static void Swipes(GameRun run, params string[] directions) {
		foreach (string d in directions) run.Tap("swipe " + d);
	}

	/// <summary>Floor 101 from the start to the stairs: up the middle, left, through the key door.</summary>
	static void ToTheStairs(GameRun run) {
		Swipes(run, "up", "up", "up", "up", "up", "left", "left", "left", "up", "up", "up");
	}

	[Fact]
	public void EnteringAFloorBuildsItsTilesEventsAndMonstersFromTheServersData() {
		using (GameRun run = EnterFloor(0)) {
			mapData map = Floor.map;
			Assert.Equal(7, map.xsize);
			Assert.Equal(9, map.ysize);
			Assert.Equal(600f, Floor.dungeonTimeMax);
			Assert.True(Floor.active);
			Assert.NotNull(GameObject.Find("mapMeshGroup/mp62"));
			Assert.False(map.walkable[1 + 1 * 7]);
			Assert.False(map.walkable[3 + 1 * 7]);
			Assert.Single(Floor.monster);
			Assert.Equal(0, map.monsterXY[5 + 6 * 7]);
			Assert.Equal(3, Hero.x);
			Assert.Equal(8, Hero.y);
			Assert.True(File.Exists(Path.Combine(run.Device, "download/bin/eventTable/101.bytes")));
			Assert.False(GameObject.Find("loadingPanel").active);
		}
	}

	[Fact]
	public void TheHeroMovesOneWalkableCellAndFiresLeaveAndEnterEvents() {
		using (GameRun run = GameRun.Town()) {
			// The virtual pad is shown once the settings turn it on.
			run.Tap("menuCanvas/configPanel clickConfig");
			run.Tap("menuCanvas/configPanel clickController");
			run.Tap("menuCanvas/configPanel clickCloseConfig");
			run.EnterFloor(0);
			run.Tap("playerController virtualPadDown");
			Assert.Equal(8, Hero.y);
			run.Tap("playerController virtualPadLeft");
			Assert.Equal(2, Hero.x);
			run.Tap("playerController virtualPadRight");
			for (int i = 0; i < 6; i++) run.Tap("playerController virtualPadUp");
			Assert.Equal(2, Hero.y);
			int score = Floor.score;
			// The star only shines after the hero has left its cell once.
			Swipes(run, "down", "up");
			Assert.True(Floor.score > score);
			Swipes(run, "left", "up");
			Assert.Equal(2, Hero.x);
			Assert.Equal(1, Hero.y);
			Swipes(run, "left");
			Assert.Equal(2, Hero.x);
		}
	}

	[Fact]
	public void MonsterHitsTheHeroAndTheHeroHitsBackByTheFormulas() {
		using (GameRun run = EnterFloor(0)) {
			monsterController slime = Floor.monster[0];
			Swipes(run, "right", "right", "up");
			run.Tap("wait 2.5");
			// A slime hits for 2 or 3; the Knight's defence of 50 takes half, truncated.
			Assert.InRange(Hero.status.hp, 95, 100);
			Swipes(run, "up");
			Assert.Equal(5, Hero.x);
			Assert.Equal(7, Hero.y);
			Assert.Equal(10, slime.hp);

			slime.monsterLib.speed = 100;
			Swipes(run, "up");
			Assert.Equal(10, slime.hp);
		}
	}

	[Fact]
	public void AKilledMonsterScoresCountsAndDropsItsGold() {
		using (GameRun run = EnterFloor(0)) {
			Swipes(run, "right", "right", "up", "up", "up");
			Assert.Equal(100, Floor.score);
			Assert.Equal(1, Floor.defeated);
			Assert.Equal(-1, Floor.map.monsterXY[5 + 6 * 7]);
			Assert.NotEqual(0, Floor.map.events[5 + 6 * 7]);
			Swipes(run, "up");
			Assert.InRange(Floor.gold, 5, 10);
			Assert.Equal(0, Floor.map.events[5 + 6 * 7]);

			// Kills within 1.5 s of each other score a combo: the second counts 1.1 times.
			run.Tap("wait 2");
			GameRun.GC.addScoreMonster(100, Hero.transform);
			Assert.Equal(100 + 100, Floor.score);
			GameRun.GC.addScoreMonster(100, Hero.transform);
			Assert.Equal(100 + 100 + 110, Floor.score);
		}
	}

	[Fact]
	public void PickupsCountAndTheKeyOpensItsDoor() {
		using (GameRun run = EnterFloor(0)) {
			Swipes(run, "up", "up", "up", "up", "up");
			Assert.Equal(5, Hero.status.itemArrow);
			Assert.Equal(3, Hero.status.itemBom);
			Assert.Equal(2, Hero.status.itemPotion);
			Assert.Equal(1, Floor.key);
			Assert.Equal(1, Floor.bigcoin);
			Assert.Equal(4 * 50 + 200, Floor.score);
			Swipes(run, "up", "up");
			Assert.Equal(50, Floor.gold);
			Swipes(run, "down", "left", "left", "left", "up");
			Assert.Equal(0, Floor.key);
			Assert.True(Floor.map.walkable[0 + 2 * 7]);
			Swipes(run, "up");
			Assert.Equal(2, Hero.y);
		}
	}

	[Fact]
	public void PauseStopsTimeAndDeathRetryAndQuitGoWhereTheyShould() {
		using (GameRun run = EnterFloor(0)) {
			run.Tap("gameController pauseClick");
			Assert.Equal(0f, Time.timeScale);
			Assert.True(GameObject.Find("pausePanel").active);
			float time = Floor.dungeonTime;
			run.Tap("wait 2");
			Assert.Equal(time, Floor.dungeonTime);
			run.Tap("gameController resumeClick");
			Assert.Equal(1f, Time.timeScale);
			Assert.True(GameRun.GC.nowPlaying);

			Swipes(run, "up");
			run.Tap("playerController dead");
			Assert.True(GameObject.Find("gameOverPanel").active);
			Assert.Equal("SCORE 00050", GetText("gameOverPanel/score"));
			Assert.Equal(1, GM.MyData.myDungeons.Find(d => d.id == 101).count);
			Assert.Equal(50, GM.MyData.myDungeons.Find(d => d.id == 101).highScore);

			dungeonController before = Floor;
			run.Tap("gameController retryClick");
			Assert.NotSame(before, Floor);
			Assert.Equal(8, Hero.y);
			Assert.Equal(Hero.status.maxhp, Hero.status.hp);
			Assert.Equal(3, Hero.status.itemArrow);

			// From the pause panel its own buttons: retry rebuilds, quit goes back to the town.
			run.Tap("gameController pauseClick");
			before = Floor;
			run.Tap("gameController pauseRetryClick");
			Assert.NotSame(before, Floor);
			Assert.Equal(1f, Time.timeScale);
			Assert.False(GameObject.Find("pausePanel").active);
			run.Tap("gameController pauseClick");
			run.Tap("gameController pauseQuitClick");
			Assert.Equal(215, Floor.dungeonData.id);
			Assert.Equal(1f, Time.timeScale);
		}
	}

	[Fact]
	public void ClearingAFloorKeepsTheTotalAndOpensTheNextFloor() {
		using (GameRun run = EnterFloor(0)) {
			Swipes(run, "up", "up", "up", "up", "up", "up", "up", "down", "left", "left", "left", "up", "up", "up");
			Assert.Equal(GM.message[9], GetText("dialoguePanel/TextArea"));
			run.Tap("gameController closeDialogue");
			// score 500 (four pickups, a big coin, the chest) + no kills + the coin's bonus 100 +
			// the whole seconds left times 10.
			int total = 500 + 100 + (int)Floor.dungeonTime * 10;
			Assert.Equal(total.ToString("000000"), GetText("clearPanel/scores/total"));
			ownedDungeon record = GM.MyData.myDungeons.Find(d => d.id == 101);
			Assert.Equal(total, record.highScore);
			Assert.Equal(1, record.highScoreHero);
			Assert.Equal(1, record.count);
			Assert.Equal(1, record.bigcoin);
			Assert.True(record.cleared);
			Assert.Equal(550, GM.MyData.gold);

			run.Tap("gameController clickClearNEXT");
			run.Tap("gameController clickClearPanel2End");
			Assert.NotNull(GM.MyData.myDungeons.Find(d => d.id == 102));
			Assert.Equal("B1 " + GM.message[16], GetText("clearPanel3/clearMessage"));
			run.Tap("gameController clickClearPanel3OK");
			Assert.Equal(215, Floor.dungeonData.id);
			Assert.Contains("Text: Cave Depths", run.Texts("dungeonListGrid/GridGroup"));
		}
	}

	[Fact]
	public void BonusChestsSpendTheFreeKeyThenSilverKeysForGoldOrAHero() {
		using (GameRun run = EnterFloor(0)) {
			ToTheStairs(run);
			run.Tap("gameController closeDialogue");
			run.Tap("gameController clickClearNEXT");
			bonusTreasure bonus = GameRun.GC.bonus;
			int gold = GM.MyData.gold;
			run.Tap("gameController clickTreasure @treasureBoard/0");
			Assert.Equal(1, GM.MyData.key);
			run.Tap("gameController clickTreasure @treasureBoard/1");
			Assert.Equal(0, GM.MyData.key);
			run.Tap("gameController clickTreasure @treasureBoard/2");
			Assert.False(bonus.checkOpend(2));
			int expected = gold;
			for (int i = 0; i < 2; i++) {
				if (bonus.heroset[i]) Assert.True(GM.MyData.isOwnedHero(bonus.inheroID));
				else expected += bonus.getGold(i);
			}
			Assert.Equal(expected, GM.MyData.gold);
		}
	}

	[Fact]
	public void ExpFromKillsRaisesTheLevelAndMaxExpFollows() {
		using (GameRun run = EnterFloor(0)) {
			GM.MyData.getCurrentHero().exp = 100;
			Swipes(run, "right", "right", "up", "up", "up", "down", "left", "left");
			ToTheStairs(run);
			run.Tap("gameController closeDialogue");
			Assert.Equal(2, GM.MyData.getCurrentHero().level);
			Assert.Equal(0, GM.MyData.getCurrentHero().exp);
			Assert.Equal(104f, GM.MAXEXP);
			Assert.Equal("2", GetText("clearPanel/expPanel/level"));
			Assert.True(GameObject.Find("clearPanel/OK").active);
		}
	}

	[Fact]
	public void PauseTakesAScreenshotThatCanBeShared() {
		using (GameRun run = EnterFloor(0)) {
			run.Tap("gameController pauseClick");
			run.Tap("wait 1");
			string shot = Path.Combine(run.Device, "ScreenShot.png");
			Assert.True(File.Exists(shot));
			Assert.True(GameObject.Find("pausePanel/shareButton").active);
			run.Tap("gameController clickShare");
			Assert.Contains("SocialConnector.Share: " + GM.message[33] + " | BlockQuest http://game.example/ " + shot, run.Log.ToString());
		}
	}

	[Fact]
	public void FloorScriptsActAsTheEventTableSays() {
		using (GameRun run = GameRun.Town()) {
			GM.MyData.myDungeons.Add(new ownedDungeon(102, 0, 0, 0, false, 1));
			run.EnterFloor(1);
			int[] flag = Floor.dungeonFlag;
			Swipes(run, "up", "up", "up");
			Assert.Equal(4, Hero.y);
			// The IF reads flag 3, which nothing has set yet.
			Swipes(run, "left", "left");
			Assert.Equal("Nothing happens.", GetText("shortMessagePanel/TextArea"));
			// The switch sets flag 1 and its door opens.
			Swipes(run, "down");
			Assert.Equal(1, flag[1]);
			Assert.True(Floor.map.walkable[3 + 3 * 7]);
			// The lever sets flag 2, then its event sets flag 3.
			Swipes(run, "right", "right", "right", "right");
			Assert.Equal(1, flag[2]);
			Assert.Equal(7, flag[3]);
			Assert.Equal("The lever clicks.", GetText("shortMessagePanel/TextArea"));
			Swipes(run, "left", "left", "left", "up");
			Assert.Equal("The way is open.", GetText("shortMessagePanel/TextArea"));
			// The timer rings a second later with its dialog and flag.
			Swipes(run, "down", "down");
			run.Tap("wait 1.5");
			Assert.Equal(1, flag[4]);
			Assert.Equal("The timer rang.", GetText("dialoguePanel/TextArea"));
			run.Tap("gameController closeDialogue");
			// The saved config slot, the light, and the colour door that wants badge 1.
			Swipes(run, "up", "up", "right", "right", "right", "right");
			Assert.Equal(5, GM.MyData.getConfig(20, 0));
			Swipes(run, "left", "left", "up", "up");
			Assert.Equal(0.3f, GameRun.GC.mainDirectionalLight.intensity, 3);
			Assert.Equal(90f, GameRun.GC.playelLight.spotAngle);
			Swipes(run, "right", "right", "up");
			Assert.Equal(GM.message[61], GetText("shortMessagePanel/TextArea"));
			Assert.False(Floor.map.walkable[5 + 1 * 7]);
			GM.MyData.setConfig(6, 1);
			Swipes(run, "up");
			Assert.True(Floor.map.walkable[5 + 1 * 7]);
			// The portal back to town completes the group.
			Swipes(run, "up", "left", "left", "up");
			Assert.Equal("Back to town?", GetText("dialoguePanel/TextArea"));
			run.Tap("gameController closeDialogue");
			run.Tap("gameController clickClearNEXT");
			run.Tap("gameController clickClearPanel2End");
			Assert.Equal(GM.message[17], GetText("clearPanel3/clearMessage"));
			Assert.True(GM.MyData.IsClearedDungeonFloor(102));
		}
	}

	/// <summary>Starts the game on a world whose floor 101 (row 0) is the map and event table given, and enters it.</summary>
	static GameRun EnterFloor(string map, string events, params string[] moreFiles) {
		GameRun run = GameRun.Town(GameRun.World(new string[] { "map/101.json", map, "eventTable/101.json", events }.Concat(moreFiles).ToArray()));
		run.EnterFloor(0);
		return run;
	}

	[Fact]
	public void ABoxThatHidesAMonsterIsBuiltWithIt() {
		// (2,1) a box whose second event spawns a slime.
		int[] events = new int[21];
		events[0 + 1 * 7] = 1;
		events[2 + 1 * 7] = 2;
		using (GameRun run = EnterFloor(GameRun.Map(7, 3, events), GameRun.Events(new int[] { 1 }, new int[] { 11, 3 }, new int[] { 2 }))) {
			Assert.True(Floor.active);
			Assert.Single(Floor.boxes);
			Assert.Equal(0, Floor.map.monsterXY[2 + 1 * 7]);
		}
	}

	[Fact]
	public void EveryTileOfOneWarpSendsTheHeroToItsTarget() {
		// One warp to (6,2) on two tiles, (1,1) and (4,1); the hero starts between them.
		int[] events = new int[21];
		events[3 + 1 * 7] = 1;
		events[1 + 1 * 7] = 2;
		events[4 + 1 * 7] = 2;
		using (GameRun run = EnterFloor(GameRun.Map(7, 3, events), GameRun.Events(new int[] { 1 }, new int[] { 78, 7, 3 }))) {
			Swipes(run, "right");
			Assert.Equal(6, Hero.x);
			Assert.Equal(2, Hero.y);
		}
	}

	[Fact]
	public void AScoreItemAddsTheNumberItShows() {
		// The arrow pickup (3,7) of floor 101 as a score item, for a hero whose score counts 110%.
		using (GameRun run = EnterFloor(GameRun.SampleFile("map/101.json"), GameRun.SampleFile("eventTable/101.json").Replace("\"action\":38,", "\"action\":70,"),
			"job.json", GameRun.SampleFile("job.json").Replace("\"correctionScore\":100", "\"correctionScore\":110"))) {
			Swipes(run, "up");
			Assert.Contains(Floor.score, new int[] { 110, 220, 330 });
		}
	}

	[Fact]
	public void ARangedMonsterFarAlongItsRowClosesIn() {
		// A slime that sees 9 cells and chases what it sees, at the far end of the hero's row,
		// facing him.
		int[] events = new int[21], rotateEv = new int[21];
		events[0 + 1 * 7] = 1;
		events[6 + 1 * 7] = 2;
		rotateEv[6 + 1 * 7] = 1;
		using (GameRun run = EnterFloor(GameRun.Map(7, 3, events, rotateEv), GameRun.Events(new int[] { 1 }, new int[] { 2 }),
			"enemy.json", GameRun.SampleFile("enemy.json").Replace("\"movetype\":0", "\"movetype\":3").Replace("\"searchDistance\":0", "\"searchDistance\":9"))) {
			monsterController slime = Floor.monster[0];
			run.Tap("wait 3");
			Assert.True(slime.x < 6);
			Assert.Equal(1, slime.y);
		}
	}

	[Fact]
	public void AnIceBoxSunkInARisingFloorLeavesItsIceBehind() {
		// (1,1) an ice box, (2,1) a floor that starts down and rises after 4 s, then falls again
		// 4 s later.
		int[] events = new int[21];
		events[0 + 1 * 7] = 1;
		events[1 + 1 * 7] = 2;
		events[2 + 1 * 7] = 3;
		using (GameRun run = EnterFloor(GameRun.Map(7, 3, events), GameRun.Events(new int[] { 1 }, new int[] { 11, 0, 1 }, new int[] { 20, 40, 40, 1 }))) {
			box ice = Floor.boxes[0];
			Assert.True(Floor.map.pitfall[2 + 1 * 7]);
			Swipes(run, "right");
			Assert.True(ice.nowFall);
			for (int i = 0; i < 60 && ice.nowFall; i++) run.Tap("wait 0.1");
			run.Tap("wait 0.5");
			Assert.False(ice.nowFall);
			Assert.False(Floor.map.ice[2 + 1 * 7]);
		}
	}

	static monsterController MonsterAt(int x, int y) {
		return Floor.monster.Find(m => m != null && m.x == x && m.y == y);
	}

	// Floor 105 (row 4): the hero starts at (5,4) facing up; see the map in the sample world.
	[Fact]
	public void ArrowsAndABombHitTheMonsterTheLeverTheWallAndTheIceBoxAndThePotionHeals() {
		using (GameRun run = EnterFloor(4)) {
			monsterController dummy = MonsterAt(2, 4), toad = MonsterAt(8, 4);
			run.Tap("gameController itemArrowClick");
			run.Tap("wait 1");
			Assert.Equal("The lever clicks.", GetText("shortMessagePanel/TextArea"));
			Assert.Equal(1, Floor.dungeonFlag[1]);

			Swipes(run, "left");
			run.Tap("gameController itemArrowClick");
			run.Tap("wait 1");
			Assert.Equal(10, dummy.hp);

			// A bomb beside the dummy, the breakable wall (3,3) and the ice box (3,5); the hero
			// steps back one cell, still inside the blast.
			Swipes(run, "left");
			run.Tap("gameController itemBomClick");
			Swipes(run, "right");
			int score = Floor.score;
			run.Tap("wait 3");
			Assert.Equal(score + 100, Floor.score);
			Assert.Null(MonsterAt(2, 4));
			Assert.True(Floor.map.walkable[3 + 3 * 12]);
			Assert.Equal(40, Floor.eventTableData[Floor.map.events[3 + 3 * 12] - 1].getEventNum().action);
			Assert.True(Floor.map.walkable[3 + 5 * 12]);
			Assert.Equal(Hero.status.maxhp - 50, Hero.status.hp);
			run.Tap("gameController itemPotionClick");
			Assert.Equal(Hero.status.maxhp, Hero.status.hp);

			// To the right the arrow stops at the wall; the toad behind it is not hit.
			run.Tap("swipe right");
			run.Tap("gameController itemArrowClick");
			run.Tap("wait 2");
			Assert.Equal(toad.monsterLib.maxhp, toad.hp);
			Assert.Equal(0, Hero.status.itemArrow);
		}
	}

	[Fact]
	public void ArrowsHitByWhoShotThemIceBreaksAndAMonstersArrowPassesMonsters() {
		using (GameRun run = EnterFloor(4)) {
			int boxes = Floor.boxes.Count;
			Swipes(run, "down");
			run.Tap("gameController itemArrowClick");
			run.Tap("wait 1");
			Assert.Equal(boxes - 1, Floor.boxes.Count);
			Assert.True(Floor.map.walkable[5 + 6 * 12]);

			// In the bowman's column, behind the dummy (6,2): its arrows pass the dummy.
			Swipes(run, "up", "right");
			run.Tap("wait 3");
			Assert.True(Hero.status.hp < Hero.status.maxhp);
			Assert.Equal(20, MonsterAt(6, 2).hp);
		}
	}

	[Fact]
	public void NeedleSmokeShotsAndTheFallingFloorHurtTheHeroInTurn() {
		using (GameRun run = EnterFloor(4)) {
			// At the start the ball (1,7) rolled along its lane, crushed the dummy (3,7) and
			// stopped at the wall.
			Assert.Null(MonsterAt(3, 7));
			Assert.Equal(4, Floor.activeEvents.Find(a => a.action == 13).eventObj.GetComponent<ball>().x);
			int hp = Hero.status.hp;
			Swipes(run, "down", "right", "right");
			Assert.Equal(hp - 10, Hero.status.hp);
			// Off and on again while the needles are up: one hit per raise.
			Swipes(run, "left", "right");
			Assert.Equal(hp - 10, Hero.status.hp);
			run.Tap("wait 4");
			Swipes(run, "left", "right");
			Assert.Equal(hp - 20, Hero.status.hp);

			// Beside the toad (8,4) its smoke; then the arrow shooter's lane (x 9) and the shell
			// shooter's (y 2).
			foreach (string[] route in new string[][] { new string[] { "right" }, new string[] { "right" }, new string[] { "right", "up", "up", "up" } }) {
				Swipes(run, route);
				run.Tap("wait 0.5");
				hp = Hero.status.hp;
				run.Tap("wait 2.5");
				Assert.True(Hero.status.hp < hp);
			}

			// The falling floor (10,6) drops the hero a second after he stands on it.
			Swipes(run, "down", "down", "down", "down");
			Assert.True(GameRun.GC.nowPlaying);
			run.Tap("wait 1.5");
			Assert.Equal(0, Hero.status.hp);
			Assert.True(Floor.map.pitfall[10 + 6 * 12]);
		}
	}

	[Fact]
	public void TheRaftCarriesTheHeroOverThePits() {
		using (GameRun run = EnterFloor(4)) {
			Swipes(run, "up", "up");
			Transform raft = GameObject.FindWithTag("raft").transform;
			for (int i = 0; i < 60 && raft.position.x < 6f; i++) run.Tap("wait 0.1");
			Swipes(run, "left");
			// Aboard, the raft carries the hero over the pits to their far end.
			for (int i = 0; i < 60 && Hero.x != 2; i++) run.Tap("wait 0.1");
			Assert.Equal(2, Hero.x);
			Assert.True(GameRun.GC.nowPlaying);
			// Off at the far side, and down to the key there.
			Swipes(run, "left", "down");
			Assert.Equal(1, Hero.x);
			Assert.Equal("1", GetText("keynumber"));
			Assert.True(GameRun.GC.nowPlaying);
		}
	}

	[Fact]
	public void TheBoxFillsTheDeckPitIceSlidesAndAPitKills() {
		using (GameRun run = EnterFloor(2)) {
			Swipes(run, "left", "left", "left", "up", "up", "up", "right");
			Assert.Equal(2, Floor.boxes[0].x);
			Assert.False(Floor.map.walkable[3 + 3 * 7]);
			Swipes(run, "right");
			Assert.True(Floor.map.walkable[3 + 3 * 7]);
			Assert.False(Floor.map.pitfall[3 + 3 * 7]);
			Swipes(run, "right");
			Assert.Equal(3, Hero.x);
			// Two ice cells carry the hero on to the floor beyond.
			Swipes(run, "right");
			Assert.Equal(6, Hero.x);
			Swipes(run, "up", "up", "left", "up");
			Assert.Equal(0, Hero.status.hp);
			Assert.True(GameObject.Find("gameOverPanel").active);
		}
	}

	[Fact]
	public void BloodRunsOutAndTheHeroDies() {
		using (GameRun run = GameRun.Town()) {
			GM.MyData.addHero(2);
			GM.MyData.setCurrentHero(2);
			run.EnterFloor(3);
			// 8 seconds times the Monk's blood of 120 percent, in whole seconds.
			Assert.Equal(9f, Floor.dungeonTimeMax);
			float left = Floor.dungeonTime;
			run.Tap("wait 4");
			Assert.InRange(left - Floor.dungeonTime, 3.9f, 4.1f);
			Assert.True(Hero.status.hp > 0);
			run.Tap("wait 6");
			Assert.Equal(0f, Floor.dungeonTime);
			Assert.Equal(0, Hero.status.hp);
			Assert.True(GameObject.Find("gameOverPanel").active);
		}
	}

	[Fact]
	public void TheGoldMonsterAsksForAnAdAndItsAnswerGivesACoin() {
		using (GameRun run = EnterFloor(3)) {
			Swipes(run, "up", "up");
			Assert.Equal(GM.message[25], GetText("dialoguePanel/TextArea"));
			run.Tap("gameController closeDialogue");
			Assert.True(GM.admon);
			Assert.Equal(1, PlayerPrefs.GetInt("admon", 0));
			Assert.Contains("Unity Ads: Show asked, no ad shown (Failed)", run.Log.ToString());
			Swipes(run, "up");
			Assert.Equal(1, Floor.gold);
		}
	}
}
