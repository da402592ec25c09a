using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Menu jobs M3 to M14 and M17 to M23, each from the host's start with taps.</summary>
public class MenuTests {
	static string GetText(string path) { return GameObject.Find(path).GetComponent<Text>().text; }
	static string Message() { return GetText("frontCanvas/messageView/waku/comment"); }

	static GameRun Town() {
		GameRun run = new GameRun();
		run.Tap("main pressStart");
		return run;
	}

	[Fact]
	public void FloorListComesFromTheServerAndTheChosenFloorStarts() {
		using (GameRun run = Town()) {
			run.Tap("main enterDungeon 1");
			run.Tap("frontCanvas/mainDialog clickOK");
			string rows = run.Texts("dungeonListGrid/GridGroup");
			Assert.Contains("Text: Cave Gate", rows);
			Assert.Contains("floorTx: B1", rows);
			Assert.Equal("Block Cave", GetText("menuPanel/listGroup/name"));
			ownedDungeon record = GM.MyData.myDungeons.Find(d => d.id == 101);
			Assert.Equal(1, record.groupID);
			Assert.Null(GM.MyData.myDungeons.Find(d => d.id == 102));

			run.Tap("main clickDungeonList 0");
			Assert.Equal(101, GameRun.GC.newdungeon.dungeonData.id);
			Assert.False(GameRun.GC.nowStartDungeon);
			Assert.True(GameRun.GC.nowPlaying);
		}
	}

	[Fact]
	public void UnlockingAFloorCosts300GoldOrShowsTooLittleGold() {
		using (GameRun run = Town()) {
			run.Tap("main enterDungeon 1");
			run.Tap("frontCanvas/mainDialog clickOK");
			run.Tap("main clickUnlockDungeonFloor 1");
			run.Tap("frontCanvas/mainDialog clickOK");
			Assert.Equal(200, GM.MyData.gold);
			Assert.NotNull(GM.MyData.myDungeons.Find(d => d.id == 102));

			run.Tap("main clickUnlockDungeonFloor 1");
			run.Tap("frontCanvas/mainDialog clickOK");
			Assert.Equal(200, GM.MyData.gold);
			Assert.Equal(GM.message[5], Message());
		}
	}

	[Fact]
	public void HeroMenuChoosesAnOwnedHeroAndCancelRestoresTheLastOne() {
		using (GameRun run = Town()) {
			GM.MyData.addHero(2);
			run.Tap("main viewHeromenu");
			Assert.Equal(3, GameObject.Find("heromenu/heros").transform.childCount);
			Assert.True(GameObject.Find("heromenu/heros/0").GetComponent<heroSelect>().selected);
			run.Tap("main setHeroStatus 2");
			Assert.Equal(2, GM.MyData.selectedHero);
			Assert.Equal("Monk", GetText("statusPanel/heroname"));
			run.Tap("main clickChoose");
			Assert.Equal(2, GM.MyData.selectedHero);
			Assert.Equal(0, GameObject.Find("heromenu/heros").transform.childCount);

			run.Tap("main viewHeromenu");
			run.Tap("main setHeroStatus 0");
			Assert.Equal(0, GM.MyData.selectedHero);
			run.Tap("main clickCancel");
			Assert.Equal(2, GM.MyData.selectedHero);
			Assert.Equal("Monk", GetText("statusPanel/heroname"));
		}
	}

	[Fact]
	public void BuyingAHeroAddsItOnlyWhenTheStoreIsPaid() {
		using (GameRun run = Town()) {
			run.Tap("main viewHeromenu");
			run.Tap("main setHeroStatus 1");
			Assert.True(GameObject.Find("herosPanel/buyhero").active);
			run.Tap("main buyHero");
			Assert.False(GM.MyData.isOwnedHero(1));

			Billing.Store.SetPaidForTest(true);
			run.Tap("main buyHero");
			Assert.True(GM.MyData.isOwnedHero(1));
			Assert.Equal("Archer", GetText("statusPanel/heroname"));
		}
	}

	[Fact]
	public void GoldAndBadgesAreGrantedOnlyWhenTheServerPassesThePurchase() {
		using (GameRun run = Town()) {
			run.Tap("menuCanvas/purchacePanel showPurchaseGold");
			Assert.Equal("500G", GetText("menuCanvas/purchacePanel/buttonsMask/buttons/button0/Text"));
			run.Tap("menuCanvas/purchacePanel/buttonsMask/buttons/button0 clickBuy");
			Assert.Equal(500, GM.MyData.gold);

			Billing.Store.SetPaidForTest(true);
			run.Tap("menuCanvas/purchacePanel/buttonsMask/buttons/button0 clickBuy");
			Assert.Equal(500, GM.MyData.gold);

			GameServer.PurchasePaid = true;
			run.Tap("menuCanvas/purchacePanel/buttonsMask/buttons/button1 clickBuy");
			Assert.Equal(1700, GM.MyData.gold);
			Assert.Equal("01700", GetText("menuCanvas/goldPanel/baseblack/gold"));

			run.Tap("menuCanvas/purchacePanel showPurchaseBadge");
			run.Tap("menuCanvas/purchacePanel/buttonsMask/buttons/button1 clickBuy");
			Assert.Equal(1, GM.MyData.getConfig(7, 0));
			Assert.True(GameObject.Find("statusPanel/Badge/badge2").active);
			Assert.False(GameObject.Find("statusPanel/Badge/badge1").active);
		}
	}

	[Fact]
	public void BuyingALevelCostsTheMissingExpOrStopsAtTheCap() {
		using (GameRun run = Town()) {
			run.Tap("main get100EXP");
			run.Tap("frontCanvas/mainDialog clickOK");
			Assert.Equal(500 - 101, GM.MyData.gold);
			Assert.Equal(2, GM.MyData.getCurrentHero().level);
			Assert.Equal(0, GM.MyData.getCurrentHero().exp);
			Assert.Equal("2", GetText("statusPanel/level"));

			GM.MyData.getCurrentHero().level = GM.MAXLEVEL;
			run.Tap("main get100EXP");
			Assert.Equal(GM.message[131], Message());
			Assert.Equal(399, GM.MyData.gold);
		}
	}

	[Fact]
	public void SilverKeyCosts20GoldOrShowsTooLittleGold() {
		using (GameRun run = Town()) {
			run.Tap("main clickGetSilverKey");
			run.Tap("frontCanvas/mainDialog clickOK");
			Assert.Equal(480, GM.MyData.gold);
			Assert.Equal(2, GM.MyData.key);
			Assert.Equal("002", GetText("menuCanvas/goldPanel/baseblack/silverKey"));

			run.Tap("frontCanvas/messageView clickMe");
			GM.MyData.gold = 10;
			run.Tap("main clickGetSilverKey");
			run.Tap("frontCanvas/mainDialog clickOK");
			Assert.Equal(2, GM.MyData.key);
			Assert.Equal(GM.message[5], Message());
		}
	}

	[Fact]
	public void HeroTombCosts100AndItsRestingPlaceGivesAHeroThenAKey() {
		using (GameRun run = Town()) {
			run.Tap("main clickHeroTomb");
			run.Tap("frontCanvas/mainDialog clickOK");
			Assert.Equal(400, GM.MyData.gold);
			Assert.Equal(14, GameRun.GC.newdungeon.dungeonData.id);
			Assert.Contains(GameRun.GC.newdungeon.dungeonData.mapData, new int[] { 44, 48 });
			run.Tap("swipe up");
			run.Tap("swipe up");
			run.Tap("gameController closeDialogue");
			Assert.Equal(2, GM.MyData.myHeros.Count);
			Assert.Equal(GM.message[7], GetText("clearTombPanel/message/tx"));

			run.Tap("gameController clickTombEnd");
			Assert.Equal(215, GameRun.GC.newdungeon.dungeonData.id);
			GM.MyData.addHero(1);
			GM.MyData.addHero(2);
			run.Tap("main clickHeroTomb");
			run.Tap("frontCanvas/mainDialog clickOK");
			run.Tap("swipe up");
			run.Tap("swipe up");
			run.Tap("gameController closeDialogue");
			Assert.Equal(3, GM.MyData.myHeros.Count);
			Assert.Equal(2, GM.MyData.key);
			Assert.Equal(GM.message[8], GetText("clearTombPanel/message/tx"));
		}
	}
}
