/*
 * Checks game rules on plain objects, without a server or GameRun: weighted tables, item stats and
 * prices, bonus chests and savedata. Each test that draws random numbers first seeds
 * UnityEngine.Random with InitState, so every run sees the same sequence. Counts over many draws
 * are checked against a range around the share the weights give.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The rules that need no server: weighted picks, items, bonus chests and the save's rules.</summary>
public class RulesTests {
	/// <summary>
	/// Builds an eventAction with only its action and random weight set.
	/// </summary>
	static eventAction Action(int action, int random) {
		eventAction a = new eventAction();
		a.action = action;
		a.random = random;
		return a;
	}

	/// <summary>
	/// A weight of 3000 out of 3000 + 7000 is 30%, about 600 of 2000 draws, hence the range 500 to
	/// 700. After one initialize, getEventNum returns the same object every time, with the table id
	/// as pid and its action copied into selectedAction.
	/// </summary>
	[Fact]
	public void EventTablePicksByWeightAndKeepsItsChoiceUntilInitialize() {
		UnityEngine.Random.InitState(7);
		eventTable t = new eventTable();
		t.id = 5;
		t.eventActions.Add(Action(3, 3000));
		t.eventActions.Add(Action(4, 7000));
		int first = 0;
		for (int i = 0; i < 2000; i++) {
			t.initialize();
			if (t.getEventNum().action == 3) first++;
		}
		Assert.InRange(first, 500, 700);

		t.initialize();
		eventAction chosen = t.getEventNum();
		for (int i = 0; i < 20; i++) Assert.Same(chosen, t.getEventNum());
		Assert.Equal(5, chosen.pid);
		Assert.Equal(chosen.action, t.selectedAction);
	}

	/// <summary>
	/// Weights 0 and 1 match almost no draw, and the first action is taken when none matches, so
	/// nearly all 200 draws give action 3.
	/// </summary>
	[Fact]
	public void EventTableFallsBackToTheFirstActionWhenWeightsFallShort() {
		UnityEngine.Random.InitState(3);
		eventTable t = new eventTable();
		t.eventActions.Add(Action(3, 0));
		t.eventActions.Add(Action(4, 1));
		int first = 0;
		for (int i = 0; i < 200; i++) {
			t.initialize();
			if (t.getEventNum().action == 3) first++;
		}
		Assert.InRange(first, 195, 200);
	}

	/// <summary>
	/// Chip 7 weighs 2500 of 10000, about 500 of 2000 draws. getChip packs the chip id into x, y as
	/// 1 when the third insert argument is true, and z from pitfall in insert order, giving (7,1,0)
	/// and (9,0,1).
	/// </summary>
	[Fact]
	public void MapTablePacksTheChosenChipWithItsWalkAndPitFlags() {
		UnityEngine.Random.InitState(11);
		mapTable m = new mapTable();
		m.insert(7, 2500, true);
		m.insert(9, 7500, false);
		m.pitfall = new bool[] { false, true };
		int sevens = 0;
		for (int i = 0; i < 2000; i++) {
			Vector3 chip = m.getChip();
			if (chip.x == 7) {
				sevens++;
				Assert.Equal(new Vector3(7, 1, 0), chip);
			} else {
				Assert.Equal(new Vector3(9, 0, 1), chip);
			}
		}
		Assert.InRange(sevens, 400, 600);
	}

	[Fact]
	public void ItemStatsAddTheirOptionAndEffect() {
		// kind 1 (blood), option 1 adds 30 blood, effect 5 adds 50 more.
		item it = new item(1, 3, new int[] { 2, 25, 0, 0 }, 1, 1, 5);
		Assert.Equal(2, it.getHp());
		Assert.Equal(25 + 30 + 50, it.getBlood());
		Assert.Equal(0, it.getAttack());
		Assert.Equal(1f, it.getHp50());
		Assert.Equal(0, it.getPotion());

		// Effect 9 halves getHp50 to 0.5f. Effects 0, 1 and 2 each add one potion, bomb or arrow.
		item weak = new item(0, 0, new int[] { 7, 0, 0, 3 }, 0, 99, 9);
		Assert.Equal(0.5f, weak.getHp50());
		Assert.Equal(3, weak.getDeffence());
		Assert.Equal(1, new item(2, 0, new int[] { 0, 0, 1, 0 }, 0, 99, 0).getPotion());
		Assert.Equal(1, new item(2, 0, new int[] { 0, 0, 1, 0 }, 0, 99, 1).getBom());
		Assert.Equal(1, new item(2, 0, new int[] { 0, 0, 1, 0 }, 0, 99, 2).getArrow());
	}

	[Fact]
	public void ItemPriceFollowsRankRangeRarityAndExtras() {
		// rank 0 kind 0, param 7: (7-5)/6*75 = 25, -37, +150; one stat set, no extras.
		Assert.Equal(138, new item(0, 0, new int[] { 7, 0, 0, 0 }, 0, 99, 99).getPrice());
		// The sell price is half the price: 138 / 2 = 69.
		Assert.Equal(69, new item(0, 0, new int[] { 7, 0, 0, 0 }, 0, 99, 99).getSellPrice());
		// effect 0 adds 1000, an option 1000, rare 2 adds 200, a second stat 200.
		Assert.Equal(138 + 1000 + 1000 + 200 + 200, new item(0, 0, new int[] { 7, 3, 0, 0 }, 2, 1, 0).getPrice());
		// a negative effect cannot take the price below 100.
		Assert.Equal(100, new item(0, 0, new int[] { 5, 0, 0, 0 }, 0, 99, 4).getPrice());
	}

	[Fact]
	public void RandomItemsStayInTheirRankBand() {
		UnityEngine.Random.InitState(5);
		for (int i = 0; i < 300; i++) {
			item it = new item(2);
			Assert.InRange(it.rank, 8, 9);
			Assert.InRange(it.rare, 2, 4);
			Assert.True(it.getParamInt(it.kind) > 0);
		}
	}

	/// <summary>
	/// Of three chests, one holds a hero from "4,5", shown by getGold returning -999. The other two
	/// hold gold totalling 2 to 5, and each chest counts as opened once read. With no hero list,
	/// inheroID is -99 and no chest is opened or holds -999.
	/// </summary>
	[Fact]
	public void BonusChestsHoldTheRowsGoldOrTheHero() {
		UnityEngine.Random.InitState(9);
		bonusTreasure b = new bonusTreasure();
		b.setTresure(3, 100, "4,5", 12);
		Assert.Contains(b.inheroID, new int[] { 4, 5 });
		Assert.Equal(12, b.getDungeon);
		int heroes = 0, gold = 0;
		for (int i = 0; i < 3; i++) {
			int g = b.getGold(i);
			Assert.True(b.checkOpend(i));
			if (g == -999) heroes++; else gold += g;
		}
		Assert.Equal(1, heroes);
		Assert.InRange(gold, 2, 5);

		b.setTresure(0, 100, string.Empty, 0);
		Assert.Equal(-99, b.inheroID);
		Assert.False(b.checkOpend(0));
		for (int i = 0; i < 3; i++) Assert.NotEqual(-999, b.getGold(i));
	}

	/// <summary>
	/// addHero returns true once and false for a duplicate. There is no current hero until
	/// setCurrentHero returns the owned one at level 1. An unset config slot gives its default, and
	/// a later set overwrites an earlier one. IsClearedDungeonFloor reads the fifth constructor
	/// argument.
	/// </summary>
	[Fact]
	public void SaveKeepsHeroesOnceAndConfigSlotsByNumber() {
		savedata save = new GameObject().AddComponent<savedata>();
		Assert.True(save.addHero(2));
		Assert.False(save.addHero(2));
		Assert.Single(save.myHeros);
		Assert.Null(save.getCurrentHero());
		Assert.Same(save.getHero(2), save.setCurrentHero(2));
		Assert.Equal(1, save.getCurrentHero().level);
		Assert.False(save.isOwnedHero(0));

		Assert.Equal(42, save.getConfig(7, 42));
		save.setConfig(7, 1);
		save.setConfig(7, 3);
		save.setConfig(0, 9);
		Assert.Equal(3, save.getConfig(7, 42));
		Assert.Equal(9, save.getConfig(0, 0));

		save.myDungeons.Add(new ownedDungeon(20, 0, 0, 0, false, 1));
		save.myDungeons.Add(new ownedDungeon(21, 0, 0, 0, true, 1));
		Assert.False(save.IsClearedDungeonFloor(20));
		Assert.True(save.IsClearedDungeonFloor(21));
	}
}
