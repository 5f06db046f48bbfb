/*
 * Builds a node-capture match out of triggers: it places each player's starting units and the
 * resource and victory nodes, and gives the human players their pop cap and techs, objectives,
 * victory counters and the enemy armies. Each CreateTrigger is followed by the conditions and
 * effects meant for it, so the order of calls is what groups them. UtilsNC_Initialize must run
 * before any army trigger is made, because the attack target is read from m_HumanStartLoc at that
 * moment. UtilsNC_SetNodeBuildings must run before nodes or victory triggers are made. Every node
 * must be placed before UtilsNC_GlobalObjectives, whose capture quest lists the node ids stored so
 * far.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public partial class RMScript
{
	/// <summary>
	/// Set by UtilsNC_Initialize. It is read where no isFlipMode argument is passed, as in
	/// UtilsNC_PointDifferenceAttack and the node defenders.
	/// </summary>
	private bool m_IsFlipMode;
	/// <summary>
	/// A trigger location string in meters. Its value is passed into each GroupAttack effect when
	/// the army trigger is created, so a later change does not reach armies already made.
	/// </summary>
	private string m_HumanStartLoc;
	/// <summary>
	/// These four are set together by UtilsNC_SetNodeBuildings. UtilsNC_PlaceNode reads the protos
	/// and the score interval, and the victory triggers read m_PointsToWin.
	/// </summary>
	private string m_VictoryNodeProto;
	private string m_ResourceNodeProto;
	private int m_NodeScoreInterval;
	private int m_PointsToWin;

	// Team 1 is the human side (player 1, and player 3 in co-op), team 2 is player 2.
	private List<int> UtilsNC_HumanPlayers(bool coop) => coop ? new List<int> { 1, 3 } : new List<int> { 1 };
	/// <summary>
	/// Callers pick the side the humans fight with isFlipMode == false: normal mode gives
	/// npc_sp_swordsman, and flip mode gives NPC_NorthernSoldier01.
	/// </summary>
	private string UtilsNC_SideUnit(bool evil) => evil ? "npc_sp_swordsman" : "NPC_NorthernSoldier01";
	/// <summary>
	/// x and z are fractions of the map; they are turned into meters before being formatted as a
	/// trigger location.
	/// </summary>
	private string UtilsNC_LocString(float x, float z) => GetTriggerLocationString(XFractionToMeters(x), ZFractionToMeters(z));

	/// <summary>
	/// The tests expect this call to be logged before InitializeFromScenario.
	/// </summary>
	public void UtilsNC_SetUpAddObjectReplacements()
	{
		// the city-defense factory stands for every town centre
		AddObjectReplacement("TownCenter", "NPC_CityDefenseFactory");
	}

	public void UtilsNC_Initialize(bool isFlipMode, float x, float z)
	{
		m_IsFlipMode = isFlipMode;
		// enemy armies march on player 1's start
		m_HumanStartLoc = UtilsNC_LocString(x, z);
	}

	/// <summary>
	/// The list index i is player i + 1. A human player takes its spot from human and any other
	/// player from ai, so ai must be at least as long as human.
	/// </summary>
	public void UtilsNC_PlaceStartingUnits(List<Vector<float>> human, List<Vector<float>> ai, bool isFlipMode, bool isRepeatable)
	{
		for (int i = 0; i < human.Count; i++)
		{
			int player = i + 1;
			Vector<float> loc = IsPlayerHuman(player) ? human[i] : ai[i];
			// the human side is the good side, but in flip mode
			bool evil = (player == 2) != isFlipMode;
			ObjectDef units = new ObjectDef("Starting Units " + player);
			// Only a good player gets the hero. For example, in flip mode player 2 gives true !=
			// true, which is false, so it gets the hero, while player 1 gives false != true, which
			// is true, so it gets none.
			if (evil == false)
			{
				units.AddItem("NPC_NorthernHero01");
			}
			units.AddItem(UtilsNC_SideUnit(evil), 4);
			units.AddToClass(playerGroupingClass);
			// The count is 1, so the item list (hero and four soldiers) is placed once.
			units.PlaceAtLoc(player, loc.X, loc.Z, 1);
		}
	}

	public void UtilsNC_SetUpPlayers(bool coop)
	{
		CreateTrigger("SetUpPlayers", true, true);
		foreach (int player in UtilsNC_HumanPlayers(coop))
		{
			int civ = GetPlayerCiv(player);
			TriggerEffect_SetPopCap(player, m_MaxPopAllowed);
			TriggerEffect_SetTechStatus(player, m_TechData_Start[civ], m_TechStatusActive);
			// Three ages per civ are made obtainable. A dummy-age entry of -1 marks a civ and age
			// that have no dummy tech, and is skipped.
			for (int age = 0; age < 3; age++)
			{
				TriggerEffect_SetTechStatus(player, m_TechData_Age[civ, age], m_TechStatusObtainable);
				if (m_TechData_DummyAge[civ, age] != -1)
				{
					TriggerEffect_SetTechStatus(player, m_TechData_DummyAge[civ, age], m_TechStatusObtainable);
				}
			}
		}
	}

	public void UtilsNC_SetUpTrainingCamp(bool isFlipMode, bool coop)
	{
		CreateTrigger("SetUpTrainingCamp", true, true);
		foreach (int player in UtilsNC_HumanPlayers(coop))
		{
			(isFlipMode ? nodeCaptureEvilTechs : nodeCaptureGoodTechs).ForEach(tech => TriggerEffect_SetTechStatus(player, tech, m_TechStatusActive));
		}
	}

	public void UtilsNC_SetNodeBuildings(string victoryProto, string resourceProto, int scoreInterval, int pointsToWin)
	{
		m_VictoryNodeProto = victoryProto;
		m_ResourceNodeProto = resourceProto;
		m_NodeScoreInterval = scoreInterval;
		m_PointsToWin = pointsToWin;
	}

	public void UtilsNC_PlaceResourceNode(string name, float x, float z, string captureType, float angle = 0.0f, bool ignoreForCaptureQuest = false, int player = 0)
	{
		// When team 1 holds the node, the gold goes to player 1, and also to player 3 if player 3
		// is human. When team 2 holds it, the gold goes to player 2 alone. This checks
		// IsPlayerHuman(3), not a coop argument.
		int id = UtilsNC_PlaceNode(m_ResourceNodeProto, name, x, z, captureType, angle, player,
			team => (team == 1 ? UtilsNC_HumanPlayers(IsPlayerHuman(3)) : new List<int> { 2 }).ForEach(p => TriggerEffect_GrantGold(p, resourceNodeGoldTrickle, m_PopupTextResourceBonus)));
		// The id is collected so that UtilsNC_GlobalObjectives can require team 1 to own this
		// node.
		resourceNodeBuildingIDs.Add(id);
		if (ignoreForCaptureQuest)
		{
			// Only one id is kept: a later call with true replaces the earlier one.
			nodeCaptureIDToIgnore = id;
		}
	}

	public void UtilsNC_PlaceVictoryNode(string name, float x, float z, string captureType, float angle = 0.0f, int player = 0)
	{
		victoryNodeBuildingIDs.Add(UtilsNC_PlaceNode(m_VictoryNodeProto, name, x, z, captureType, angle, player, team =>
		{
			// PointLead goes up for team 1 and down for team 2, so from a common start it equals
			// Team1Points minus Team2Points. UtilsNC_PointDifferenceAttack reads it.
			TriggerEffect_QuestVarAdd("Team" + team + "Points", 1);
			TriggerEffect_QuestVarAdd("PointLead", team == 1 ? 1 : -1);
		}));
	}

	// A team captures a node nobody holds, or makes the other team's node neutral, when its units
	// of captureType stand near it long enough; a team's node then goes to player 1 or 2, whose
	// number is the team's. While a team holds the node, onHeld makes that team's effects every
	// scoring interval.
	private int UtilsNC_PlaceNode(string proto, string name, float x, float z, string captureType, float angle, int player, Action<int> onHeld)
	{
		ObjectDef node = new ObjectDef(name);
		node.AddItem(proto);
		node.SetSpecificPlacementAngle(angle);
		// The count is 1 and there is one item, so the returned id is the node itself. A player of
		// 1 or 2 makes the node start out held.
		int id = node.PlaceAtLoc(player, x, z, 1);
		// This shared field keeps the location of the most recently placed node.
		currentNodeLoc = UtilsNC_LocString(x, z);
		// The counter makes each node's trigger names unique even when two nodes share a name.
		string trigger = "CT" + m_CurrentCTTriggerIndex++ + "_" + name;
		for (int team = 1; team <= 2; team++)
		{
			CreateTrigger(trigger + "_Capture" + team);
			TriggerCondition_ObjectOwner(id, 0);
			TriggerCondition_TeamUnitsInArea(team, captureType, currentNodeLoc, nodeCaptureSize, nodeCaptureTime);
			TriggerEffect_ConvertObject(id, team);
			CreateTrigger(trigger + "_Neutral" + team);
			// 3 - team is the other team's player: team 1 checks owner 2, and team 2 checks owner
			// 1.
			TriggerCondition_ObjectOwner(id, 3 - team);
			TriggerCondition_TeamUnitsInArea(team, captureType, currentNodeLoc, nodeCaptureSize, nodeNeutralTime);
			TriggerEffect_ConvertObject(id, 0);
			CreateTrigger(trigger + "_Held" + team);
			TriggerCondition_ObjectOwner(id, team);
			TriggerCondition_TimerLoop(m_NodeScoreInterval);
			// onHeld adds effects to the _Held trigger just created, so it must add only effects.
			onHeld(team);
		}
		return id;
	}

	public void UtilsNC_SetUpVictoryPointTriggers(List<Vector<float>> locs)
	{
		for (int team = 1; team <= 2; team++)
		{
			string points = "Team" + team + "Points";
			CreateTrigger("VictoryPoints" + team, true, true);
			// locs[team - 1] places each team's counter, so locs needs at least two entries.
			TriggerEffect_ShowCounter(points, UtilsNC_LocString(locs[team - 1].X, locs[team - 1].Z));
			CreateTrigger("Victory" + team);
			TriggerCondition_QuestVarCheck(points, ">=", m_PointsToWin);
			TriggerEffect_TeamWins(team);
		}
	}

	public void UtilsNC_CreateAIFuncTrigger(List<int> types, bool isFlipMode)
	{
		CreateTrigger("AIFunctions", true, true);
		for (int i = 0; i < types.Count; i++)
		{
			// types[i] belongs to player i + 1; human players are skipped. With humans 1 and 3,
			// the effects go to 2 and 4 through 9.
			if (IsPlayerHuman(i + 1) == false)
			{
				TriggerEffect_SetAIFunction(i + 1, types[i], isFlipMode);
			}
		}
	}

	public void UtilsNC_GlobalObjectives(bool isFlipMode, bool coop, string city)
	{
		// Both quest ids are taken from the shared object counter, so they differ from every other
		// objective made through it.
		int mainQuestID = m_CurrentObjectIndex++;
		nodeCaptureCurrentQuestID = m_CurrentObjectIndex++;
		List<int> humans = UtilsNC_HumanPlayers(coop);
		CreateTrigger("Objectives_" + city, true, true);
		humans.ForEach(player =>
		{
			TriggerEffect_AddObjective(player, mainQuestID, "OBJ_" + city + (isFlipMode ? "_Evil" : "_Good"));
			TriggerEffect_AddObjective(player, nodeCaptureCurrentQuestID, "OBJ_" + city + "_CaptureNodes");
		});
		// the capture quest is done when team 1 holds every node but the one to ignore
		CreateTrigger("CaptureQuest_" + city);
		// This adds one ObjectOwner condition per collected node, except the ignored one. With
		// nine nodes and one ignored, there are eight conditions.
		victoryNodeBuildingIDs.Concat(resourceNodeBuildingIDs).Where(id => id != nodeCaptureIDToIgnore).ToList().ForEach(id => TriggerCondition_ObjectOwner(id, 1));
		humans.ForEach(player => TriggerEffect_CompleteObjective(player, nodeCaptureCurrentQuestID));
	}

	public void UtilsNC_SetUpAdaptiveArmySpawn(int player, int waves, float interval, int size, Vector<float> locMeters, bool isFlipMode)
	{
		for (int wave = 1; wave <= waves; wave++)
		{
			CreateTrigger("AdaptiveArmy" + player + "_Wave" + wave);
			// A one-shot timer, so wave w fires once at interval × w. For example, interval 120
			// and three waves fire at 120, 240 and 360 seconds.
			TriggerCondition_Timer(interval * wave);
			UtilsNC_SendArmy(player, size, locMeters, isFlipMode);
		}
	}

	// Team 2 attacks once the human side leads by `difference` points.
	public void UtilsNC_PointDifferenceAttack(int difference, int size, Vector<float> locMeters)
	{
		// The quest var named after the difference is a once-only flag: the trigger needs it below
		// 1 and then sets it to 1. Each difference has its own flag.
		string sent = "PointDifferenceAttack" + difference;
		CreateTrigger(sent);
		TriggerCondition_QuestVarCheck("PointLead", ">=", difference);
		TriggerCondition_QuestVarCheck(sent, "<", 1);
		TriggerEffect_QuestVarSet(sent, 1);
		UtilsNC_SendArmy(2, size, locMeters, m_IsFlipMode);
	}

	// The army is of the side the humans fight, and marches on player 1's start.
	private void UtilsNC_SendArmy(int player, int size, Vector<float> locMeters, bool isFlipMode)
	{
		// locMeters is already in meters, so it is formatted with no fraction conversion.
		string group = UtilsNC_SpawnGroup(player, UtilsNC_SideUnit(isFlipMode == false), size, GetTriggerLocationString(locMeters.X, locMeters.Z));
		TriggerEffect_GroupAttack(group, m_HumanStartLoc);
	}

	private string UtilsNC_SpawnGroup(int player, string unit, int count, string loc)
	{
		// The counter keeps group names unique across all spawns.
		string group = "Group" + m_CurrentGroupIndex++;
		TriggerEffect_SpawnGroup(group, player, unit, count, loc);
		return group;
	}
}
