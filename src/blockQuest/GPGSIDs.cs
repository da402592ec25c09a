/*
 * Holds compile-time string constants that identify achievements and leaderboards, plus one
 * package name, for other code to pass wherever such an identifier is expected. The class has no
 * state and no methods. Every member is a const string, so its value is copied into each calling
 * assembly at build time, and an edit here takes effect only once those callers are rebuilt.
 * Achievement and leaderboard members are mixed in no set order.
 */
namespace blockQuest
{
	/// <summary>
	/// Static, so it cannot be instantiated; members are reached as GPGSIDs.name.
	/// </summary>
	public static class GPGSIDs
	{
		/// <summary>
		/// Each value is an opaque token that its consumer matches exactly. The values share a long
		/// common start and differ only near the end, so a mistyped or swapped tail still looks
		/// plausible.
		/// </summary>
		public const string achievement_rookie_healer = "CgkI1N-I1MECEAIQCQ";

		public const string achievement_fear_of_unexpected = "CgkI1N-I1MECEAIQJA";

		public const string achievement_master_collector = "CgkI1N-I1MECEAIQGA";

		public const string achievement_monster_hunter = "CgkI1N-I1MECEAIQMA";

		public const string achievement_gimmie_gold = "CgkI1N-I1MECEAIQFA";

		public const string achievement_skeleton_killer = "CgkI1N-I1MECEAIQEg";

		/// <summary>
		/// Leaderboard members use the same value format as achievements, and only the name prefix
		/// shows which kind a constant is, so callers must pick the matching kind themselves.
		/// </summary>
		public const string leaderboard_ancient_cave_of_ateneret = "CgkI1N-I1MECEAIQKg";

		public const string leaderboard_town_of_kihor = "CgkI1N-I1MECEAIQCA";

		public const string achievement_intermediate_hero = "CgkI1N-I1MECEAIQGw";

		public const string achievement_stubborn_investigator = "CgkI1N-I1MECEAIQJw";

		public const string achievement_slime_hunter = "CgkI1N-I1MECEAIQAw";

		public const string achievement_invincible_warrior = "CgkI1N-I1MECEAIQJQ";

		public const string achievement_ork_hunter = "CgkI1N-I1MECEAIQEw";

		public const string achievement_hawks_eye = "CgkI1N-I1MECEAIQBQ";

		public const string leaderboard_halloween_night = "CgkI1N-I1MECEAIQNQ";

		public const string achievement_experienced_guide = "CgkI1N-I1MECEAIQDg";

		public const string achievement_enlightened_hero = "CgkI1N-I1MECEAIQHw";

		public const string achievement_advanced_hero = "CgkI1N-I1MECEAIQHA";

		public const string achievement_treasure_your_life = "CgkI1N-I1MECEAIQBA";

		public const string achievement_frail_body = "CgkI1N-I1MECEAIQKA";

		public const string leaderboard_forbidden_land_of_valor = "CgkI1N-I1MECEAIQLQ";

		public const string achievement_thank_you = "CgkI1N-I1MECEAIQMg";

		public const string achievement_newbie_bomber = "CgkI1N-I1MECEAIQBg";

		public const string achievement_hero_next_door = "CgkI1N-I1MECEAIQIQ";

		public const string achievement_gold_rush = "CgkI1N-I1MECEAIQDw";

		public const string achievement_adventurer = "CgkI1N-I1MECEAIQJg";

		/// <summary>
		/// The only member that is not an achievement or leaderboard identifier; it names the
		/// application package rather than a single entry.
		/// </summary>
		public const string package_name = "com.wlkzinc.blockQuest";

		public const string achievement_combo_master = "CgkI1N-I1MECEAIQGQ";

		public const string achievement_begginer_guide = "CgkI1N-I1MECEAIQDQ";

		public const string achievement_god = "CgkI1N-I1MECEAIQIA";

		public const string achievement_o_death = "CgkI1N-I1MECEAIQFQ";

		public const string leaderboard_teoyamukui_cathedral_of_grief = "CgkI1N-I1MECEAIQMw";

		public const string achievement_expert_hero = "CgkI1N-I1MECEAIQHg";

		public const string achievement_unleashing_chaos = "CgkI1N-I1MECEAIQIw";

		public const string achievement_combo_extreme = "CgkI1N-I1MECEAIQGg";

		public const string leaderboard_vaha_cave_of_chaos = "CgkI1N-I1MECEAIQKw";

		public const string achievement_collector = "CgkI1N-I1MECEAIQFw";

		public const string achievement_novice_archer = "CgkI1N-I1MECEAIQCg";

		public const string achievement_pyrotechnician = "CgkI1N-I1MECEAIQEA";

		public const string leaderboard_arena = "CgkI1N-I1MECEAIQLA";

		public const string achievement_broken_spirit = "CgkI1N-I1MECEAIQKQ";

		public const string achievement_slime_slayer = "CgkI1N-I1MECEAIQEQ";

		public const string achievement_building_first_squadron = "CgkI1N-I1MECEAIQFg";

		public const string achievement_shaman = "CgkI1N-I1MECEAIQLg";

		public const string achievement_master_of_archery = "CgkI1N-I1MECEAIQLw";

		public const string achievement_aim_for_that_switch = "CgkI1N-I1MECEAIQDA";

		public const string achievement_proficient_hero = "CgkI1N-I1MECEAIQHQ";

		public const string achievement_journals_of_the_ancient = "CgkI1N-I1MECEAIQIg";

		public const string leaderboard_kihors_well = "CgkI1N-I1MECEAIQNA";

		public const string achievement_gold_digger = "CgkI1N-I1MECEAIQCw";

		/// <summary>
		/// Names must stay unique within the class, and a new entry is added as another const in
		/// the same form.
		/// </summary>
		public const string achievement_puppet_master = "CgkI1N-I1MECEAIQAQ";
	}
}
