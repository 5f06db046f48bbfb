/*
 * Runs the full map script against the recording RandomMap and checks what it asked for. Run sets
 * the scenario variables, the seed and the human players as the host does, then calls Main(). The
 * tests then read the placed objects, the triggers with their conditions and effects written as
 * call strings, and the log. The helpers find a trigger by the end of its name, format the placed
 * objects, and look up a node's id by its location, so that ObjectOwner and ConvertObject strings
 * can be matched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class MatchTests
{
	// Runs the script as the host does: the scenario's variables and human players, then Main().
	private static RMScript Run(bool isFlipMode = false, bool isRepeatable = false, int seed = 1, params int[] humans)
	{
		RMScript script = new RMScript { Random = new Random(seed) };
		script.Variables["isFlipMode"] = isFlipMode;
		script.Variables["isRepeatable"] = isRepeatable;
		if (humans.Length > 0)
		{
			// With no humans given, the default of player 1 alone stays.
			script.Humans = humans.ToHashSet();
		}
		script.Main();
		return script;
	}

	/// <summary>
	/// Single throws unless exactly one trigger ends with the suffix, so each suffix used must be
	/// unique.
	/// </summary>
	private static Trigger Named(RMScript script, string suffix) => script.Triggers.Single(t => t.Name.EndsWith(suffix));
	/// <summary>
	/// The coordinates are in meters, rounded to whole numbers, for example "1 NPC_NorthernHero01
	/// 120,240 0".
	/// </summary>
	private static List<string> Placed(RMScript script) => script.Objects.Select(o => $"{o.Player} {o.Proto} {o.X:0},{o.Z:0} {o.AngleDegrees:0}").ToList();
	/// <summary>
	/// Node protos start with NPC_CityDefense; the id is what ObjectOwner and ConvertObject
	/// conditions carry.
	/// </summary>
	private static int NodeAt(RMScript script, string loc) => script.Objects.Single(o => o.Proto.StartsWith("NPC_CityDefense") && $"{o.X:0},{o.Z:0}" == loc).Id;

	[Fact]
	public void NormalMatchPlacesBothSidesNodesPlayersAndArmies()
	{
		RMScript script = Run();
		List<string> placed = Placed(script);

		Assert.True(script.Log.FindIndex(l => l.StartsWith("AddObjectReplacement")) < script.Log.FindIndex(l => l.StartsWith("InitializeFromScenario")));
		Assert.Contains("1 NPC_NorthernHero01 120,240 0", placed);
		Assert.Equal(4, placed.Count(p => p == "2 npc_sp_swordsman 337,297 0"));
		Assert.Contains("0 NPC_CityDefenseResource 280,291 25", placed);
		// In normal mode, all nine nodes start neutral.
		Assert.Equal(9, script.Objects.Count(o => o.Proto.StartsWith("NPC_CityDefense") && o.Player == 0));
		Assert.Contains("SetPopCap(1, 180)", Named(script, "SetUpPlayers").Effects);
		Assert.Contains("SetTechStatus(1, 1665, 2)", Named(script, "SetUpTrainingCamp").Effects);
		Assert.Equal(new[] { "QuestVarCheck(Team2Points, >=, 60)" }, Named(script, "Victory2").Conditions);
		// Player 7's fourth wave spawns 18 swordsmen and attacks 120,240, which is player 1's
		// start.
		Assert.Equal(new[] { "SpawnGroup(Group1004, 7, npc_sp_swordsman, 18, 355,297)", "GroupAttack(Group1004, 120,240)" }, Named(script, "AdaptiveArmy7_Wave4").Effects);
		Assert.Contains("QuestVarCheck(PointLead, >=, 12)", Named(script, "PointDifferenceAttack12").Conditions);
		Assert.Contains("SpawnGroup(Group1006, 2, npc_sp_swordsman, 6, 355,297)", Named(script, "PointDifferenceAttack12").Effects);
	}

	[Fact]
	public void NodesAreCapturedNeutralizedScoredAndAllButSouthResourceAskedFor()
	{
		RMScript script = Run();
		int north = NodeAt(script, "280,291");
		int south = NodeAt(script, "64,103");

		Trigger capture = Named(script, "NorthResource_Capture1");
		Assert.Equal(new[] { $"ObjectOwner({north}, 0)", "TeamUnitsInArea(1, UnitTypeScout1, 280,291, 16, 5)" }, capture.Conditions);
		Assert.Equal(new[] { $"ConvertObject({north}, 1)" }, capture.Effects);
		Trigger neutral = Named(script, "NorthResource_Neutral2");
		Assert.Equal(new[] { $"ObjectOwner({north}, 1)", "TeamUnitsInArea(2, UnitTypeScout1, 280,291, 16, 3)" }, neutral.Conditions);
		Assert.Equal(new[] { $"ConvertObject({north}, 0)" }, neutral.Effects);
		Assert.Equal(new[] { "GrantGold(2, 5, {61954})" }, Named(script, "NorthResource_Held2").Effects);
		// Holding a victory node scores on a 30-second loop.
		Assert.Equal(new[] { $"ObjectOwner({NodeAt(script, "302,223")}, 2)", "TimerLoop(30)" }, Named(script, "NorthVictory_Held2").Conditions);
		Assert.Equal(new[] { "QuestVarAdd(Team2Points, 1)", "QuestVarAdd(PointLead, -1)" }, Named(script, "NorthVictory_Held2").Effects);

		List<string> quest = Named(script, "CaptureQuest_ARGOS").Conditions;
		// Nine nodes minus the ignored south resource leaves eight.
		Assert.Equal(8, quest.Count);
		Assert.DoesNotContain($"ObjectOwner({south}, 1)", quest);
		Assert.Contains($"ObjectOwner({north}, 1)", quest);
	}

	[Fact]
	public void OnlyAIPlayersGetTheirAIFunction()
	{
		RMScript script = Run(humans: new[] { 1, 3 });
		// Players 2 and 4 to 9 are AI; each gets the type at its own index, and the human players
		// 1 and 3 get none.
		Assert.Equal(new[] { "SetAIFunction(2, 0, False)", "SetAIFunction(4, 1, False)", "SetAIFunction(5, 1, False)", "SetAIFunction(6, 1, False)",
			"SetAIFunction(7, 2, False)", "SetAIFunction(8, 2, False)", "SetAIFunction(9, 2, False)" }, Named(script, "AIFunctions").Effects);
	}

	[Fact]
	public void FlipModeHandsNodesDefendersAndTheHeroToPlayer2()
	{
		RMScript script = Run(isFlipMode: true);
		List<string> placed = Placed(script);

		// In flip mode, four nodes start with player 2, and the other five of the nine stay
		// neutral.
		Assert.Equal(new[] { "280,291", "218,271", "302,223", "242,231" },
			script.Objects.Where(o => o.Proto.StartsWith("NPC_CityDefense") && o.Player == 2).Select(o => $"{o.X:0},{o.Z:0}"));
		Assert.Equal(5, script.Objects.Count(o => o.Proto.StartsWith("NPC_CityDefense") && o.Player == 0));
		Assert.Equal(4, placed.Count(p => p == "2 NPC_NorthernSoldier01 213,265 0"));
		Assert.Equal(4, placed.Count(p => p == "2 NPC_NorthernSoldier01 237,226 0"));
		Assert.Equal(new[] { "2" }, script.Objects.Where(o => o.Proto == "NPC_NorthernHero01").Select(o => o.Player.ToString()));
		Assert.Contains("UseHeroAbility(2, NPC_NorthernHero01, 0)", Named(script, "_HeroAbility0").Effects);
		Assert.Contains("SetTechStatus(1, 1667, 2)", Named(script, "SetUpTrainingCamp").Effects);
		Assert.DoesNotContain("SetTechStatus(1, 1665, 2)", Named(script, "SetUpTrainingCamp").Effects);
		Assert.DoesNotContain(script.Triggers, t => t.Name == "_HERO_RESPAWN_PROTIP");
		Assert.Contains(script.Triggers, t => t.Name == "_EVIL_REMINDER_PROTIP");
	}

	[Fact]
	public void RepeatableModeTurnsOnThreeDistinctCampsInTheirWindows()
	{
		HashSet<string> picks = new HashSet<string>();
		for (int seed = 1; seed <= 20; seed++)
		{
			RMScript script = Run(isRepeatable: true, seed: seed);
			List<Trigger> camps = script.Triggers.Where(t => t.Name.StartsWith("Camp")).ToList();
			Assert.Equal(3, camps.Count);
			// This takes the quest var name out of "QuestVarCheck(name, ==, 0)" by splitting on
			// '(' and ','.
			List<string> vars = camps.Select(c => c.Conditions.Single().Split('(', ',')[1]).ToList();
			Assert.Equal(3, vars.Distinct().Count());
			picks.UnionWith(vars);
			for (int i = 0; i < 3; i++)
			{
				// Camp i spawns 7 × (i + 1) swordsmen: 7, 14 and 21.
				Assert.Matches($@"^SpawnGroup\(Group\d+, 7, npc_sp_swordsman, {7 * (i + 1)}, ", camps[i].Effects[0]);
				Trigger turnOn = Named(script, "TurnOnRioters" + i);
				float time = float.Parse(turnOn.Conditions.Single().Split('(', ')')[1], System.Globalization.CultureInfo.InvariantCulture);
				// The window is 180 × (i + 1) to 90 seconds after that; for example, i = 1 gives
				// 360 to 450.
				Assert.InRange(time, 180f * (i + 1), 180f * (i + 1) + 90f);
				// Setting the var back to 0 meets the camp's == 0 condition.
				Assert.Equal($"QuestVarSet({vars[i]}, 0)", turnOn.Effects[0]);
			}
		}
		// another seed picks other places, and each of the eight can be picked
		Assert.Equal(8, picks.Count);
	}

	[Fact]
	public void CoopModeServesPlayer3AsPlayer1()
	{
		RMScript script = Run(isRepeatable: true, humans: new[] { 1, 3 });
		List<string> placed = Placed(script);

		Assert.Contains("3 NPC_NorthernHero01 84,264 0", placed);
		Assert.Contains("3 NPC_CityDefenseFactory 89,280 15", placed);
		Assert.Contains("SetPopCap(3, 180)", Named(script, "SetUpPlayers").Effects);
		Assert.Contains("SetTechStatus(3, 1665, 2)", Named(script, "SetUpTrainingCamp").Effects);
		Assert.Contains("AddObjective(3, 2, OBJ_ARGOS_CaptureNodes)", Named(script, "Objectives_ARGOS").Effects);
		Assert.Contains("GrantGold(3, 5, {61954})", Named(script, "NorthResource_Held1").Effects);
		// The first co-op wave is checked at 24 swordsmen.
		Assert.StartsWith("SpawnGroup(Group1001, 7, npc_sp_swordsman, 24,", Named(script, "AdaptiveArmy7_Wave1").Effects[0]);
		Assert.Contains("PlayerUnitCountCoop(1, 3, NPC_NorthernHero01, <, 2)", Named(script, "_HERO_RESPAWN_PROTIP").Conditions);
		Assert.Contains(script.Triggers, t => t.Name == "_COOP_PROTIP");
		Assert.All(Enumerable.Range(0, 3), i => Assert.Contains(Named(script, "TurnOnRioters" + i).Effects, e => e.StartsWith("FlareMinimap(3,")));
	}

	[Fact]
	public void TheStartRefusesABadWord()
	{
		// int.Parse fails on "x", and the resulting FormatException makes Main return 2.
		Assert.NotEqual(0, Program.Main(new[] { "humans=x" }));
	}
}
