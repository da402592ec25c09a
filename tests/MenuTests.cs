/*
 * Drives the town menus from start to finish. Each test opens a GameRun.Town in a using block,
 * sends taps that name a scene object and a message, then checks the shared static state in
 * GM.MyData, the texts chosen by GM.message index, and scene objects found by path. Money rules
 * are checked as exact gold before and after each step, starting from the 500 gold that the
 * asserts take as the opening balance. GM, Billing.Store and GameServer.PurchasePaid are all
 * reached statically, so a later step in a test sees whatever an earlier tap or setter changed.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameRun;

/// <summary>The menus, each from the host's start with taps.</summary>
public class MenuTests {
	/// <summary>
	/// Reads the message view's comment, where the menus put one-line notices such as GM.message[5]
	/// when gold runs short.
	/// </summary>
	static string Message() { return GetText("frontCanvas/messageView/waku/comment"); }

	/// <summary>
	/// Opening dungeon group 1 lists its floors: Cave Gate on B1. Floor 101 is then owned under
	/// group 1, and floor 102 stays unowned until it is unlocked.
	/// </summary>
	[Fact]
	public void FloorListComesFromTheServerAndTheChosenFloorStarts() {
		using (GameRun run = GameRun.Town()) {
			run.Tap("main enterDungeon 1");
			// Confirms the dialog opened by the previous tap; the floor list is read only after
			// this.
			run.Tap("frontCanvas/mainDialog clickOK");
			// The checks below look for label-name and text pairs inside the single string
			// returned for the grid.
			string rows = run.Texts("dungeonListGrid/GridGroup");
			Assert.Contains("Text: Cave Gate", rows);
			Assert.Contains("floorTx: B1", rows);
			Assert.Equal("Block Cave", GetText("menuPanel/listGroup/name"));
			ownedDungeon record = GM.MyData.myDungeons.Find(d => d.id == 101);
			Assert.Equal(1, record.groupID);
			Assert.Null(GM.MyData.myDungeons.Find(d => d.id == 102));

			// Tapping the first cloned list button starts floor 101, with the start flag already
			// cleared and the game playing.
			run.Tap("click dungeonListGrid/GridGroup/dungeonListButton(Clone) 0");
			Assert.Equal(101, GameRun.GC.newdungeon.dungeonData.id);
			Assert.False(GameRun.GC.nowStartDungeon);
			Assert.True(GameRun.GC.nowPlaying);
		}
	}

	/// <summary>
	/// An unlock costs 300: 500 - 300 = 200, and floor 102 is added. A second unlock with only 200
	/// left changes nothing and shows GM.message[5].
	/// </summary>
	[Fact]
	public void UnlockingAFloorCosts300GoldOrShowsTooLittleGold() {
		using (GameRun run = GameRun.Town()) {
			run.Tap("main enterDungeon 1");
			run.Tap("frontCanvas/mainDialog clickOK");
			run.Tap("main clickUnlockDungeonFloor 1");
			run.Tap("frontCanvas/mainDialog clickOK");
			Assert.Equal(200, GM.MyData.gold);
			Assert.NotNull(GM.MyData.myDungeons.Find(d => d.id == 102));

			run.Tap("main clickUnlockDungeonFloor 1");
			run.Tap("frontCanvas/mainDialog clickOK");
			// Gold is still 200, so the refused unlock charged nothing.
			Assert.Equal(200, GM.MyData.gold);
			Assert.Equal(GM.message[5], Message());
		}
	}

	/// <summary>
	/// Choosing a hero commits it and empties the hero list. Cancelling after a preview puts back
	/// the hero chosen last, which is 2 here.
	/// </summary>
	[Fact]
	public void HeroMenuChoosesAnOwnedHeroAndCancelRestoresTheLastOne() {
		using (GameRun run = GameRun.Town()) {
			// With heroes 0 and 2 owned, the list still shows three entries, and entry 0 starts
			// selected.
			GM.MyData.addHero(2);
			run.Tap("main viewHeromenu");
			Assert.Equal(3, GameObject.Find("heromenu/heros").transform.childCount);
			Assert.True(GameObject.Find("heromenu/heros/0").GetComponent<heroSelect>().selected);
			// setHeroStatus writes selectedHero at once, before Choose or Cancel is tapped.
			run.Tap("main setHeroStatus 2");
			Assert.Equal(2, GM.MyData.selectedHero);
			Assert.Equal("Monk", GetText("statusPanel/heroname"));
			run.Tap("main clickChoose");
			Assert.Equal(2, GM.MyData.selectedHero);
			// After Choose, the list has no children left.
			Assert.Equal(0, GameObject.Find("heromenu/heros").transform.childCount);

			run.Tap("main viewHeromenu");
			run.Tap("main setHeroStatus 0");
			Assert.Equal(0, GM.MyData.selectedHero);
			// Cancel restores 2 even though the preview of hero 0 had overwritten selectedHero.
			run.Tap("main clickCancel");
			Assert.Equal(2, GM.MyData.selectedHero);
			Assert.Equal("Monk", GetText("statusPanel/heroname"));

			// A picture is kept once downloaded; with the server down nothing is kept, so the
			// next look downloads it again.
			Assert.True(File.Exists(Path.Combine(run.Device, "download/img/job/monk.png")));
			// The server is stopped before a hero with no stored picture is shown, so archer.png
			// must stay absent.
			run.Server.Stop();
			run.Tap("main viewHeromenu");
			run.Tap("main setHeroStatus 1");
			Assert.False(File.Exists(Path.Combine(run.Device, "download/img/job/archer.png")));
			// A fresh server with the sample world is started on the same port before the run is
			// disposed.
			run.Server = new GameServer(run.Port, GameRun.SampleWorld);
			run.Server.Start();
		}
	}

	/// <summary>
	/// The buy button shows for the unowned hero 1. A buy while the store is unpaid leaves the hero
	/// unowned; after SetPaidForTest(true), the same tap adds hero 1 and names it Archer.
	/// </summary>
	[Fact]
	public void BuyingAHeroAddsItOnlyWhenTheStoreIsPaid() {
		using (GameRun run = GameRun.Town()) {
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

	/// <summary>
	/// Gold is granted only when the store reports payment and GameServer.PurchasePaid lets the
	/// server pass it. Either one alone leaves gold at 500.
	/// </summary>
	[Fact]
	public void GoldAndBadgesAreGrantedOnlyWhenTheServerPassesThePurchase() {
		using (GameRun run = GameRun.Town()) {
			run.Tap("menuCanvas/purchacePanel showPurchaseGold");
			// button0 is the 500G pack, tapped first with neither switch set.
			Assert.Equal("500G", GetText("menuCanvas/purchacePanel/buttonsMask/buttons/button0/Text"));
			run.Tap("menuCanvas/purchacePanel/buttonsMask/buttons/button0 clickBuy");
			Assert.Equal(500, GM.MyData.gold);

			Billing.Store.SetPaidForTest(true);
			run.Tap("menuCanvas/purchacePanel/buttonsMask/buttons/button0 clickBuy");
			// The store is paid but the server does not pass the purchase, so gold is still 500.
			Assert.Equal(500, GM.MyData.gold);

			GameServer.PurchasePaid = true;
			run.Tap("menuCanvas/purchacePanel/buttonsMask/buttons/button1 clickBuy");
			// button1 grants 1200: 500 + 1200 = 1700, shown padded to five digits as 01700.
			Assert.Equal(1700, GM.MyData.gold);
			Assert.Equal("01700", GetText("menuCanvas/goldPanel/baseblack/gold"));

			// The badge list reuses the same buttons. Here button1 stores 1 in config slot 7,
			// which lights badge2 and leaves badge1 off.
			run.Tap("menuCanvas/purchacePanel showPurchaseBadge");
			run.Tap("menuCanvas/purchacePanel/buttonsMask/buttons/button1 clickBuy");
			Assert.Equal(1, GM.MyData.getConfig(7, 0));
			Assert.True(GameObject.Find("statusPanel/Badge/badge2").active);
			Assert.False(GameObject.Find("statusPanel/Badge/badge1").active);
		}
	}

	/// <summary>
	/// A bought level costs the exp still missing, 101 gold here. At GM.MAXLEVEL the buy charges
	/// nothing.
	/// </summary>
	[Fact]
	public void BuyingALevelCostsTheMissingExpOrStopsAtTheCap() {
		using (GameRun run = GameRun.Town()) {
			run.Tap("main get100EXP");
			// OK, then the bar fills and the LEVEL UP label rises 100 from where it is placed.
			GameObject.Find("frontCanvas/mainDialog").SendMessage("clickOK");
			// After 0.7 the level-up label exists as a clone. One more second lets it finish
			// rising before its y is read, within one unit.
			run.Tap("wait 0.7");
			RectTransform label = GameObject.Find("statusPanel/levelUp(Clone)").GetComponent<RectTransform>();
			run.Tap("wait 1");
			// Example: with a screen height of 1706, the label ends at -853 + 100 = -753.
			Assert.Equal(GM.ScreenHeight / 2 * -1 + 100, label.anchoredPosition.y, 1);
			// 500 - 101 = 399 gold; the level moves to 2 and exp resets to 0.
			Assert.Equal(500 - 101, GM.MyData.gold);
			Assert.Equal(2, GM.MyData.getCurrentHero().level);
			Assert.Equal(0, GM.MyData.getCurrentHero().exp);
			Assert.Equal("2", GetText("statusPanel/level"));

			// Forcing the hero to GM.MAXLEVEL makes the next buy show GM.message[131] and keeps
			// gold at 399.
			GM.MyData.getCurrentHero().level = GM.MAXLEVEL;
			run.Tap("main get100EXP");
			Assert.Equal(GM.message[131], Message());
			Assert.Equal(399, GM.MyData.gold);
			// Asked again while the message shows, closing it still lets the town play on.
			run.Tap("main get100EXP");
			run.Tap("frontCanvas/messageView clickMe");
			Assert.True(GameRun.GC.nowPlaying);
		}
	}

	/// <summary>
	/// A silver key costs 20: 500 - 20 = 480, and the key count goes to 2, shown as three digits,
	/// 002. With 10 gold the buy is refused with GM.message[5].
	/// </summary>
	[Fact]
	public void SilverKeyCosts20GoldOrShowsTooLittleGold() {
		using (GameRun run = GameRun.Town()) {
			run.Tap("main clickGetSilverKey");
			run.Tap("frontCanvas/mainDialog clickOK");
			Assert.Equal(480, GM.MyData.gold);
			Assert.Equal(2, GM.MyData.key);
			Assert.Equal("002", GetText("menuCanvas/goldPanel/baseblack/silverKey"));

			// Closes the earlier notice so that the GM.message[5] check below reads a fresh text.
			run.Tap("frontCanvas/messageView clickMe");
			GM.MyData.gold = 10;
			run.Tap("main clickGetSilverKey");
			run.Tap("frontCanvas/mainDialog clickOK");
			Assert.Equal(2, GM.MyData.key);
			Assert.Equal(GM.message[5], Message());
		}
	}

	/// <summary>
	/// The tomb costs 100 (500 - 100 = 400) and opens floor 14, whose mapData is 44 or 48. Clearing
	/// it grants a hero with GM.message[7]. Once all three heroes are owned, a clear grants a key
	/// instead, with GM.message[8].
	/// </summary>
	[Fact]
	public void HeroTombCosts100AndItsRestingPlaceGivesAHeroThenAKey() {
		using (GameRun run = GameRun.Town()) {
			run.Tap("main clickHeroTomb");
			run.Tap("frontCanvas/mainDialog clickOK");
			Assert.Equal(400, GM.MyData.gold);
			Assert.Equal(14, GameRun.GC.newdungeon.dungeonData.id);
			Assert.Contains(GameRun.GC.newdungeon.dungeonData.mapData, new int[] { 44, 48 });
			// Two swipes up, then closeDialogue, hand out the tomb's reward.
			run.Tap("swipe up");
			run.Tap("swipe up");
			run.Tap("gameController closeDialogue");
			Assert.Equal(2, GM.MyData.myHeros.Count);
			Assert.Equal(GM.message[7], GetText("clearTombPanel/message/tx"));

			// Ending the tomb moves the game to floor 215.
			run.Tap("gameController clickTombEnd");
			Assert.Equal(215, GameRun.GC.newdungeon.dungeonData.id);
			// Whichever hero the first tomb gave, adding heroes 1 and 2 brings the count to three,
			// so no hero is left to grant.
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

	/// <summary>
	/// A buy costs the shown price and removes the goods from the shop. A full bag (GM.MAXITEM)
	/// refuses with GM.message[129], and 0 gold refuses with GM.message[5]; both leave the bag
	/// unchanged.
	/// </summary>
	[Fact]
	public void ItemShopSellsForGoldUntilTheBagIsFull() {
		using (GameRun run = GameRun.Town()) {
			GM.MyData.gold = 100000;
			run.Tap("menuCanvas/itemShop showItemShop 0");
			itemShop shop = GameObject.Find("menuCanvas/itemShop").GetComponent<itemShop>();
			item first = shop.goods[0];
			int count = shop.goods.Count;
			// The price label is the item's getPrice followed by G.
			Assert.Equal(first.getPrice() + "G", GetText("menuCanvas/itemShop/Mask/GridGroup/goods0/buy/price"));
			run.Tap("click menuCanvas/itemShop/Mask/GridGroup/goods0");
			run.Tap("frontCanvas/mainDialog clickOK");
			Assert.Equal(100000 - first.getPrice(), GM.MyData.gold);
			Assert.Equal(first.getPrice(), GM.MyData.items[0].getPrice());
			Assert.Equal(count - 1, shop.goods.Count);
			Assert.Equal(GM.message[49], Message());

			while (GM.MyData.items.Count < GM.MAXITEM) GM.MyData.items.Add(new item(0));
			run.Tap("click menuCanvas/itemShop/Mask/GridGroup/goods0");
			run.Tap("frontCanvas/mainDialog clickOK");
			Assert.Equal(GM.message[129], Message());
			Assert.Equal(GM.MAXITEM, GM.MyData.items.Count);

			// One slot is freed so that the refusal below can come only from gold.
			GM.MyData.items.RemoveAt(0);
			GM.MyData.gold = 0;
			run.Tap("click menuCanvas/itemShop/Mask/GridGroup/goods0");
			run.Tap("frontCanvas/mainDialog clickOK");
			Assert.Equal(GM.message[5], Message());
			Assert.Equal(GM.MAXITEM - 1, GM.MyData.items.Count);
		}
	}

	/// <summary>
	/// equipedItem 999 means nothing is equipped. Selling the equipped item pays getSellPrice and
	/// sets equipedItem back to 999.
	/// </summary>
	[Fact]
	public void InventoryEquipsTheChosenItemAndSellsItForHalfItsPrice() {
		using (GameRun run = GameRun.Town()) {
			// Two items are added, so itembox1 is the second one.
			GM.MyData.items.Add(new item(0, 0, new int[] { 7, 0, 0, 0 }, 0, 99, 99));
			GM.MyData.items.Add(new item(2, 0, new int[] { 0, 0, 2, 0 }, 0, 99, 99));
			run.Tap("menuCanvas/inventory showInventory");
			Assert.Equal(999, GM.MyData.equipedItem);
			run.Tap("click menuCanvas/inventory/Mask/GridGroup/itembox1");
			Assert.Equal(1, GM.MyData.equipedItem);
			Assert.True(GameObject.Find("menuCanvas/inventory/Mask/GridGroup/itembox1/selectEquip").active);

			int price = GM.MyData.items[1].getSellPrice();
			run.Tap("menuCanvas/inventory clickSell");
			run.Tap("frontCanvas/mainDialog clickOK");
			// Gold becomes 500 plus the sell price; RulesTests shows that price is half, as 138 to
			// 69.
			Assert.Equal(500 + price, GM.MyData.gold);
			Assert.Single(GM.MyData.items);
			Assert.Equal(999, GM.MyData.equipedItem);

			// Choosing itembox0 and then closing keeps index 0 equipped and hides the inventory.
			run.Tap("click menuCanvas/inventory/Mask/GridGroup/itembox0");
			run.Tap("menuCanvas/inventory closeInventory");
			Assert.Equal(0, GM.MyData.equipedItem);
			Assert.False(GameObject.Find("menuCanvas/inventory").active);
		}
	}

	/// <summary>
	/// Gold is padded to five digits and keys to three. Config slot 10 set to 1 lights badge5.
	/// </summary>
	[Fact]
	public void StatusPanelShowsGoldKeysStatsWithTheItemAndBadges() {
		using (GameRun run = GameRun.Town()) {
			GM.MyData.gold = 1234;
			GM.MyData.key = 7;
			GM.MyData.getCurrentHero().level = 10;
			GM.MyData.items.Add(new item(2, 0, new int[] { 20, 0, 3, 0 }, 0, 99, 9));
			GM.MyData.equipedItem = 0;
			GM.MyData.setConfig(10, 1);
			run.Tap("main setStatus");
			Assert.Equal("01234", GetText("menuCanvas/goldPanel/baseblack/gold"));
			Assert.Equal("007", GetText("menuCanvas/goldPanel/baseblack/silverKey"));
			// Knight: attack 10 + level 10 / 5 + 3; hp (100 + 10 + 20) halved by effect 9.
			Assert.Equal("15", GetText("statusPanel/st_attackTx"));
			Assert.Equal("65", GetText("statusPanel/hptx"));
			Assert.Equal("10", GetText("statusPanel/level"));
			Assert.True(GameObject.Find("statusPanel/Badge/badge5").active);
			Assert.False(GameObject.Find("statusPanel/Badge/badge1").active);
		}
	}

	/// <summary>
	/// Closing the settings writes sound 0 to PlayerPrefs and mutes AudioListener. The next
	/// run.Start reads sound as off and the virtual pad as on.
	/// </summary>
	[Fact]
	public void SettingsAreKeptInPlayerPrefsAndReadAtTheNextStart() {
		using (GameRun run = GameRun.Town()) {
			Assert.True(GM.sound);
			run.Tap("menuCanvas/configPanel clickConfig");
			Assert.Equal(GM.message[23], GetText("menuCanvas/configPanel/title"));
			// clickSound turns sound off and clickController turns the virtual pad on.
			run.Tap("menuCanvas/configPanel clickSound");
			run.Tap("menuCanvas/configPanel clickController");
			Assert.True(GameObject.Find("menuCanvas/configPanel/configGroup/pnl/sound/off").active);
			run.Tap("menuCanvas/configPanel clickCloseConfig");
			Assert.Equal(0, PlayerPrefs.GetInt("sound", 1));
			Assert.Equal(0f, AudioListener.volume);
			Assert.True(GameObject.Find("virtualPad").active);

			// Restarting inside the same run keeps PlayerPrefs, so GM is read back from them.
			run.Start();
			Assert.False(GM.sound);
			Assert.True(GM.virtualPad);
		}
	}

	/// <summary>
	/// Sign-in fails with no account. GM.playGameLogin stays false, the play button stays hidden
	/// and the GOOGLPLAYLOGIN pref stays at 0.
	/// </summary>
	[Fact]
	public void PlayGamesSignInFailsAndLeavesThePlayerSignedOut() {
		using (GameRun run = GameRun.Town()) {
			run.Tap("main playGameLogin");
			Assert.IsType<GooglePlayGames.PlayGamesPlatform>(Social.Active);
			Assert.False(GM.playGameLogin);
			Assert.False(GameObject.Find("menuCanvas/topPanel/play").active);
			Assert.Equal(0, PlayerPrefs.GetInt("GOOGLPLAYLOGIN", 0));

			// The achievements screen is still requested, but setAchievement reports no progress
			// while signed out.
			run.Tap("main viewAchievement");
			Assert.Contains("PlayGamesPlatform.ShowAchievementsUI", run.Log.ToString());
			run.Tap("main setAchievement x");
			Assert.DoesNotContain("ReportProgress", run.Log.ToString());

			// With the pref at 1, the automatic sign-in is tried, fails, and the flag stays false.
			PlayerPrefs.SetInt("GOOGLPLAYLOGIN", 1);
			run.Tap("main playGameAutoLogin");
			Assert.Contains("Social: sign-in asked, no account (fails)", run.Log.ToString());
			Assert.False(GM.playGameLogin);
		}
	}

	/// <summary>
	/// The prompt's text stays empty after nine counts. At the tenth count it opens fully visible
	/// with GM.message[34].
	/// </summary>
	[Fact]
	public void ReviewPromptOpensAtTheTenthCountAndRemembersTheAnswer() {
		using (GameRun run = GameRun.Town()) {
			for (int i = 0; i < 9; i++) run.Tap("frontCanvas/reviewDialog addPleaseReview");
			run.Tap("frontCanvas/reviewDialog pleaseReview");
			Assert.Equal(string.Empty, GetText("frontCanvas/reviewDialog/waku/comment"));
			run.Tap("frontCanvas/reviewDialog addPleaseReview");
			run.Tap("frontCanvas/reviewDialog pleaseReview");
			Assert.Equal(1f, GameObject.Find("frontCanvas/reviewDialog").GetComponent<CanvasGroup>().alpha);
			Assert.Equal(GM.message[34], GetText("frontCanvas/reviewDialog/waku/comment"));

			// OK opens the store page. Ten more counts after that leave the stored count read from
			// PlayerPrefs at 0, not 10.
			run.Tap("frontCanvas/reviewDialog clickOK");
			Assert.Contains("Application.OpenURL market://", run.Log.ToString());
			for (int i = 0; i < 10; i++) run.Tap("frontCanvas/reviewDialog addPleaseReview");
			run.Tap("frontCanvas/reviewDialog pleaseReview");
			Assert.Equal(0, PlayerPrefs.GetInt("pleaseReviewCount", -1));
		}
	}

	/// <summary>
	/// Tapping the news line, Help and Update each opens its page. Pausing the app hides the help
	/// web view and clears nowButtonPressed.
	/// </summary>
	[Fact]
	public void NewsHelpAndUpdateOpenTheirPages() {
		using (GameRun run = GameRun.Town()) {
			Assert.Equal("Version 1 is out. Tap here for the news.", GetText("newsPanel/news"));
			run.Tap("main clickNews");
			// Splitting on newlines makes this an exact match against one whole log line.
			Assert.Contains("Application.OpenURL http://game-site.example/news", run.Log.ToString().Split('\n'));
			run.Tap("main clickHelp");
			Assert.True(GameObject.Find("webView").active);
			// The help address ends in the language name, English here.
			Assert.Equal("http://game-site.example/help/English", GetText("webView/url"));
			run.Tap("main OnApplicationPause true");
			Assert.False(GameObject.Find("webView").active);
			Assert.False(GameRun.Main.nowButtonPressed);
			run.Tap("main clickUpdate");
			Assert.Contains("Application.OpenURL https://play.google.com/store/apps/details?id=", run.Log.ToString());
		}
	}

	/// <summary>
	/// Portrait width is 960. Flipping stores Landscape 1, makes height 960 and width 1706, and
	/// sets the canvas scaler to match height (1). After a restart reads the flag, flipping back
	/// stores 0 and restores width 960.
	/// </summary>
	[Fact]
	public void OrientationFlipsAndTheLayoutFollows() {
		using (GameRun run = GameRun.Town()) {
			Assert.Equal(960f, GM.ScreenWidth);
			run.Tap("main changeOrien");
			Assert.Equal(1, PlayerPrefs.GetInt("Landscape", 0));
			Assert.Equal(ScreenOrientation.Landscape, Screen.orientation);
			Assert.Equal(960f, GM.ScreenHeight);
			Assert.Equal(1706f, GM.ScreenWidth);
			Assert.Equal(1f, GameObject.Find("menuCanvas").GetComponent<CanvasScaler>().matchWidthOrHeight);

			run.Start();
			Assert.Equal(1, GM.Landscape);
			run.Tap("main changeOrien");
			Assert.Equal(0, PlayerPrefs.GetInt("Landscape", 1));
			Assert.Equal(960f, GM.ScreenWidth);
		}
	}

	/// <summary>
	/// Turning on face cam grants recording permission. Entering floor 0 starts recording; the
	/// hero's death stops it, tags the floor name Cave Gate and shows Replay.
	/// </summary>
	[Fact]
	public void AFloorIsRecordedFromItsStartToItsEndWithTheFaceCam() {
		using (GameRun run = GameRun.Town()) {
			run.Tap("menuCanvas/configPanel clickFacecam");
			Assert.Contains("Everyplay: FaceCamRequestRecordingPermission: granted", run.Log.ToString());
			evryPlayController recorder = GameObject.Find("everyPlayObj").GetComponent<evryPlayController>();
			Assert.True(recorder.everyPlayON);
			run.EnterFloor(0);
			Assert.Contains("Everyplay: FaceCamStartSession", run.Log.ToString());
			Assert.True(recorder.isRecording);
			// dead is sent straight to playerController to end the floor.
			run.Tap("playerController dead");
			Assert.False(recorder.isRecording);
			Assert.True(recorder.isRecordingFinished);
			Assert.Contains("Everyplay: FaceCamStopSession", run.Log.ToString());
			Assert.Contains("Everyplay: SetMetadata Level=Cave Gate", run.Log.ToString());
			Assert.True(GameObject.Find("gameOverPanel/Replay").active);
		}
	}
}
