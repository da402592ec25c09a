/*
 * Checks the game's traffic with GameServer and what it keeps on the device. Each test builds a
 * plain GameRun, changes state, then calls run.Start to start again on the same or a new device.
 * This shows what survives in PlayerPrefs and in the download cache under run.Device: the
 * identifier and save, transfer codes, ranking, connection errors, and the save made on pause.
 */
using System.IO;
using MsgPack;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameRun;

/// <summary>Server traffic: identifier and save, transfer, ranking, connection errors, save on pause.</summary>
public class ServerTests {
	/// <summary>
	/// Writes a Text directly; used to blank the message view between two attempts.
	/// </summary>
	static void SetText(string path, string text) { GameObject.Find(path).GetComponent<Text>().text = text; }

	/// <summary>
	/// The first start makes a 32-character identifier and a save in PlayerPrefs, and downloads
	/// files under the device folder. The second start keeps both and reads the cache, so an edited
	/// message[2] shows on the tomb button.
	/// </summary>
	[Fact]
	public void FirstStartMakesTheSaveAndCacheThatTheSecondStartReads() {
		using (GameRun run = new GameRun()) {
			string id = GM.IdentifierData.identifier;
			Assert.Equal(32, id.Length);
			Assert.True(PlayerPrefs.HasKey("identifier"));
			Assert.True(PlayerPrefs.HasKey("myData"));
			Assert.Equal(500, GM.MyData.gold);
			Assert.Equal(0, GM.MyData.myHeros[0].id);
			string cached = Path.Combine(run.Device, "download/bin/message.bytes");
			Assert.True(File.Exists(cached));
			Assert.True(File.Exists(Path.Combine(run.Device, "download/bin/mapList/9.bytes")));

			GM.MyData.gold = 777;
			GM.MyData.save();
			// message.bytes is a MessagePack-packed string array. Entry 2 is rewritten and packed
			// back.
			ObjectPacker packer = new ObjectPacker();
			string[] messages = packer.Unpack<string[]>(File.ReadAllBytes(cached));
			messages[2] = "Tomb from the cache";
			File.WriteAllBytes(cached, packer.Pack(messages));

			run.Start();
			Assert.Equal(id, GM.IdentifierData.identifier);
			Assert.Equal(777, GM.MyData.gold);
			Assert.Equal("Tomb from the cache", GetText("menuPanel/heroTomb/Text"));
		}
	}

	/// <summary>
	/// Issuing a code gives 8 characters and removes the local save. A new device starts fresh with
	/// 500 gold. Entering the code shows GM.message[58], and the progress appears at the next
	/// start.
	/// </summary>
	[Fact]
	public void TransferCodeBringsTheProgressToAnotherDevice() {
		using (GameRun run = new GameRun()) {
			GM.MyData.gold = 1234;
			GM.MyData.addHero(2);
			run.Tap("menuCanvas/configPanel clickTransfer");
			run.Tap("frontCanvas/mainDialog clickOK");
			string code = GetText("migratecodeview/waku/codeText");
			Assert.Equal(8, code.Length);
			Assert.False(PlayerPrefs.HasKey("myData"));

			run.Device = GameRun.NewDevice();
			run.Start();
			Assert.Equal(500, GM.MyData.gold);
			run.Tap("type menuCanvas/configPanel/configGroup/pnl/base4/InputField " + code);
			run.Tap("menuCanvas/configPanel clickRetrive");
			Assert.Equal(GM.message[58], GetText("migratecodeview/waku/codeText"));

			run.Start();
			Assert.Equal(1234, GM.MyData.gold);
			Assert.True(GM.MyData.isOwnedHero(2));
		}
	}

	/// <summary>
	/// An empty code and an unknown code both show GM.message[56] and leave gold at 500.
	/// </summary>
	[Fact]
	public void EmptyOrUnknownTransferCodeShowsItsMessage() {
		using (GameRun run = new GameRun()) {
			run.Tap("menuCanvas/configPanel clickRetrive");
			Assert.Equal(GM.message[56], GetText("frontCanvas/messageView/waku/comment"));

			// Blanking the text makes sure the second check sees the second attempt's message.
			SetText("frontCanvas/messageView/waku/comment", string.Empty);
			run.Tap("type menuCanvas/configPanel/configGroup/pnl/base4/InputField NOSUCHCD");
			run.Tap("menuCanvas/configPanel clickRetrive");
			Assert.Equal(GM.message[56], GetText("frontCanvas/messageView/waku/comment"));
			Assert.Equal(500, GM.MyData.gold);
		}
	}

	/// <summary>
	/// saveMustServer uploads floor 20 with score 300 by hero 2, so "set 20" ranks it first and
	/// flags it as the player's own. Floor 21 has no saves, giving an empty list and a null myRank.
	/// </summary>
	[Fact]
	public void RankingComesFromTheServersSaves() {
		using (GameRun run = new GameRun()) {
			ownedDungeon floor = new ownedDungeon(20, 300, 1, 0, true, 1);
			floor.highScoreHero = 2;
			GM.MyData.myDungeons.Add(floor);
			run.Tap("menuCanvas/configPanel saveMustServer");
			run.Tap("wwwWrapper set 20");
			Assert.Equal(1, GM.Ranking.rank.myRank.rank);
			Assert.True(GM.Ranking.rank.myRank.meFlg);
			Assert.Equal(300, GM.Ranking.rank.topList[0].score);
			Assert.Equal(2, GM.Ranking.rank.topList[0].jobId);

			run.Tap("wwwWrapper set 21");
			Assert.Empty(GM.Ranking.rank.topList);
			Assert.Null(GM.Ranking.rank.myRank);
		}
	}

	/// <summary>
	/// Starting with the server stopped shows the error dialog over a black cover. Retrying once a
	/// server is back hides both and reaches the dungeon, and Quit requests that the app quit.
	/// </summary>
	[Fact]
	public void ServerDownShowsTheErrorDialogAndRetryGoesOnWhenItIsBack() {
		using (GameRun run = new GameRun(false)) {
			run.Server.Stop();
			run.Start();
			Assert.True(GameObject.Find("errDialog").active);
			Assert.True(GameObject.Find("menuCanvas/initBlack").active);

			run.Server = new GameServer(run.Port, Path.Combine(System.AppContext.BaseDirectory, "data"));
			run.Server.Start();
			run.Tap("wwwWrapper clickConnectionErrRetry");
			Assert.False(GameObject.Find("errDialog").active);
			Assert.False(GameObject.Find("menuCanvas/initBlack").active);
			Assert.True(GameRun.GC.newdungeon.active);

			run.Tap("wwwWrapper clickConnectionErrQuit");
			Assert.True(Application.quitRequested);
		}
	}

	/// <summary>
	/// Pausing writes the save, so the restart reads 4321 gold back.
	/// </summary>
	[Fact]
	public void PauseSavesTheProgress() {
		using (GameRun run = new GameRun()) {
			GM.MyData.gold = 4321;
			run.Tap("main OnApplicationPause true");
			run.Start();
			Assert.Equal(4321, GM.MyData.gold);
		}
	}
}
