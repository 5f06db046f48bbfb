/*
 * Builds one scenario map in a single Main pass: it loads a base scenario, reads two switches
 * (isRepeatable, isFlipMode), and places start units for two teams, plus a third start and a
 * structure when player 3 is human. It then places four resource and five victory nodes, and sets
 * up AI, adaptive armies, protips and rioter camps. The flip switch changes node arguments,
 * defenders and protips. The repeatable switch adds three randomly chosen, timer-activated rioter
 * camps. Each CreateTrigger call is followed by the conditions and effects written for it, so
 * those lines should stay directly after their trigger.
 */
using System.Collections.Generic;

public partial class RMScript : RandomMap 
{
    public Dictionary<string, TerrainData> terrainList = new Dictionary<string, TerrainData>();
    public Dictionary<TerrainPickerRegionType, AnimalCollective> animalList = new Dictionary<TerrainPickerRegionType, AnimalCollective>(); 
    private Class playerGroupingClass = new Class("player Grouping");
    private string m_PopupTextResourceBonus = "{61954}";
    private int m_CurrentCTTriggerIndex = 1001;
    private int m_CurrentCHTriggerIndex = 1001;
    private int m_TechStatusActive = 2;
    private int m_TechStatusObtainable = 1;
    /// <summary>
    /// m_TechData_Start has eight IDs, and each of the three tables below has eight rows of three,
    /// one row per start entry; the dummy table fills most of its slots with -1.
    /// </summary>
    private int[] m_TechData_Start =  new int[8] {74,113,780,833,1916,1420,1576,2364}; 
    private int[,] m_TechData_Age = new int[8,3] 
    {{0,1,2},{110,111,112},{773,774,775},{830,831,832},{1917,1918,1919},{1483,1418,1419},{1573,1574,1575},{2365,2366,2367}};  
    private int[,] m_TechData_ChampionAge = new int[8,3] 
    {{0,1498,1179},{110,111,112},{1777,1499,1181},{1757,1500,1180},{1917,1992,1993},{1483,1501,1505},{1744,1646,1648},{2365,2467,2468}};  
    private int[,] m_TechData_DummyAge = new int[8,3] 
    {{-1,-1,-1},{442,443,444},{-1,-1,-1},{-1,-1,-1},{-1,-1,-1},{1484,-1,-1},{-1,-1,-1},{-1,-1,-1}}; 
    private int _gtCurrentTrackingIndex = 1001;
    private readonly int _gtLevelsPerTier = 5;
    private readonly int _gtMaxPlayerLevel = 40;
    /// <summary>
    /// The three nugget arrays each hold five values, the same count as _gtLevelsPerTier.
    /// </summary>
    private readonly float[] _gtNuggetHp = new float[5] { 150f, 180f, 225f, 450f, 700f };
    private readonly float[] _gtNuggetMeleeDps = new float[5] { 0.18f, 0.18f, 0.27f, 0.550f, 0.70f };
    private readonly float[] _gtNuggetRangedDps = new float[5] { 0.15f, 0.15f, 0.27f, 0.550f, 0.70f };
    private readonly string _gtPlayerTier = "GT_PlayerTier";
    private readonly int _gtStartingPlayerLevel = 20;
    public Class mClassVillages = new Class("Class Villages");
    private int resourceNodeGoldTrickle = 5;
    private int nodeCaptureTime = 5;
    private int nodeNeutralTime = 3;
    private int nodeCaptureSize = 16;    
    public List<int> victoryNodeBuildingIDs = new List<int>();
    public List<int> resourceNodeBuildingIDs = new List<int>();
    private int nodeCaptureIDToIgnore = -1;
    /// <summary>
    /// Both capture tech lists hold eleven IDs and end with the same ID, 2526.
    /// </summary>
    private List<int> nodeCaptureGoodTechs = new List<int>() { 1665, 1644, 1645, 1666, 1653, 1654, 1655, 1656, 1657, 1658, 2526 };
    private List<int> nodeCaptureEvilTechs = new List<int>() { 1667, 1651, 1652, 1668, 1659, 1660, 1661, 1662, 1663, 1664, 2526 };
    private int nodeCaptureCurrentQuestID = -1; 
    private string currentNodeLoc = "";
    private int m_CurrentCampIndex = 1001;
    private int m_CurrentGroupIndex = 1001;
    private int m_CurrentForceCompleteIndex = 1;
    private int m_CurrentObjectIndex = 1;
    private int m_CurrentAreaIndex = 1;
    private int m_MaxPopAllowed = 180;

    /// <summary>
    /// Order matters: the start-location lists must be complete before UtilsNC_PlaceStartingUnits,
    /// and the rioter quest variables are set before any camp that uses them.
    /// </summary>
    public override void Main() 
	{
    
		//Init
		SetStatusText("", 0.01f);
		UtilsNC_SetUpAddObjectReplacements();
		InitializeFromScenario("B04\\B04_Arc3_Mode3A_Argos");

		/*****************************************************
		* 
		* Editable section
		* 
		*******************************************************/
		
		// read main variables
		bool isRepeatable = VariableGet("isRepeatable", false);
		// Both switches fall back to false, so with neither set the non-flip layout is used and no
		// rioter camps are made.
		bool isFlipMode = VariableGet("isFlipMode", false);

		// define coordinates of all round 1 starting locations
		List<Vector<float>> startingLocsHuman = new List<Vector<float>>();
		// The human and AI lists are parallel: entries 0 and 1 are the two teams, and each AI spot
		// sits a few meters from its human spot, for example 120,240 against 117,231.
		List<Vector<float>> startingLocsAI = new List<Vector<float>>();

        // team 1 and 2 start locs
		startingLocsHuman.Add(new Vector<float> {X = XMetersToFraction(120), Z = ZMetersToFraction(240)} );
		startingLocsHuman.Add(new Vector<float> {X = XMetersToFraction(331), Z = ZMetersToFraction(290)} );
		startingLocsAI.Add(new Vector<float> {X = XMetersToFraction(117), Z = ZMetersToFraction(231)} );
		startingLocsAI.Add(new Vector<float> {X = XMetersToFraction(337), Z = ZMetersToFraction(297)} );

		// init new units
		UtilsNC_Initialize( isFlipMode, startingLocsHuman[0].X, startingLocsHuman[0].Z );
        
		// Add hero start locs for human
		bool bIsPlayer3Human = IsPlayerHuman(3); 
		if ( bIsPlayer3Human )
		{
			// Only here do the lists grow to three entries, so they hold two or three locations
			// depending on whether player 3 is human.
			startingLocsHuman.Add(new Vector<float> {X = XMetersToFraction(84), Z = ZMetersToFraction(264)} );
			startingLocsAI.Add(new Vector<float> {X = XMetersToFraction(79), Z = ZMetersToFraction(263)} );
		}
    
		// place starting units
		UtilsNC_PlaceStartingUnits( startingLocsHuman, startingLocsAI, isFlipMode, isRepeatable );		     
    
    if ( bIsPlayer3Human )
    {
       	ObjectDef cdfTC = new ObjectDef("Coop TC");
		cdfTC.AddItem("NPC_CityDefenseFactory");
		cdfTC.SetSpecificPlacementAngle(DegreesToRadians(15));
		// The structure goes to player 3 at 89,280 meters, rotated 15 degrees, near that player's
		// start at 84,264.
		cdfTC.PlaceAtLoc(3,XMetersToFraction(89),ZMetersToFraction(280),1);
      }

        UtilsNC_SetUpPlayers( bIsPlayer3Human );
        UtilsNC_SetUpTrainingCamp( isFlipMode, bIsPlayer3Human); 
        UtilsNC_SetNodeBuildings("NPC_CityDefenseVictory", "NPC_CityDefenseResource", 30, 60 );
		// place node objects; in flip mode, placements are skewed and a bigger decision to make

    	if (isFlipMode == false) 
    	{
        // CP1 - NORTH
        UtilsNC_PlaceResourceNode( "NorthResource", XMetersToFraction(280), ZMetersToFraction(291), "UnitTypeScout1", DegreesToRadians(25.0f));
        
        // CP2 - SOUTH
        UtilsNC_PlaceResourceNode( "SouthResource", XMetersToFraction(64), ZMetersToFraction(103), "UnitTypeScout1", DegreesToRadians(225.0f), true );
        
        // CP3 - NORTH MID (new)
        UtilsNC_PlaceResourceNode( "NorthMidResource", XMetersToFraction(218), ZMetersToFraction(271), "UnitTypeScout1");
        
        // CP4 - SOUTH MID
        UtilsNC_PlaceResourceNode( "SouthMidResource", XMetersToFraction(139), ZMetersToFraction(148), "UnitTypeScout1", DegreesToRadians(70.0f) );

          // VP1 - NORTH FORT
        UtilsNC_PlaceVictoryNode( "NorthVictory", XMetersToFraction(302), ZMetersToFraction(223), "UnitTypeScout1");
        
        // VP2 - SOUTH FORT
        UtilsNC_PlaceVictoryNode( "SouthVictory", XMetersToFraction(120), ZMetersToFraction(79), "UnitTypeScout1" );
        
        // VP3 - WEST FORT
        UtilsNC_PlaceVictoryNode( "WestVictory", XMetersToFraction(167), ZMetersToFraction(207), "UnitTypeScout1");

        // VP4 - EAST MIDDLE
        UtilsNC_PlaceVictoryNode( "EastVictory", XMetersToFraction(197), ZMetersToFraction(138), "UnitTypeScout1" );

        // VP5 - CENTER MID
        UtilsNC_PlaceVictoryNode( "NewVictory", XMetersToFraction(242), ZMetersToFraction(231), "UnitTypeScout1");

		  }
		else 
		{
        // CP1 - NORTH
        UtilsNC_PlaceResourceNode( "NorthResource", XMetersToFraction(280), ZMetersToFraction(291), "UnitTypeScout1", DegreesToRadians(25.0f), false, 2);
        
        // CP2 - SOUTH
        UtilsNC_PlaceResourceNode( "SouthResource", XMetersToFraction(64), ZMetersToFraction(103), "UnitTypeScout1", DegreesToRadians(225.0f), true );
        
        // CP3 - NORTH MID (new)
        UtilsNC_PlaceResourceNode( "NorthMidResource", XMetersToFraction(218), ZMetersToFraction(271), "UnitTypeScout1", 0.0f, false, 2);
        
        // CP4 - SOUTH MID
        UtilsNC_PlaceResourceNode( "SouthMidResource", XMetersToFraction(139), ZMetersToFraction(148), "UnitTypeScout1", DegreesToRadians(70.0f) );

        // VP1 - NORTH FORT
        UtilsNC_PlaceVictoryNode( "NorthVictory", XMetersToFraction(302), ZMetersToFraction(223), "UnitTypeScout1", 0.0f, 2);
        
        // VP2 - SOUTH FORT
        UtilsNC_PlaceVictoryNode( "SouthVictory", XMetersToFraction(120), ZMetersToFraction(79), "UnitTypeScout1" );
        
        // VP3 - WEST FORT
        UtilsNC_PlaceVictoryNode( "WestVictory", XMetersToFraction(167), ZMetersToFraction(207), "UnitTypeScout1");

        // VP4 - EAST MIDDLE
        UtilsNC_PlaceVictoryNode( "EastVictory", XMetersToFraction(197), ZMetersToFraction(138), "UnitTypeScout1" );

        // VP5 - CENTER MID
        UtilsNC_PlaceVictoryNode( "NewVictory", XMetersToFraction(242), ZMetersToFraction(231), "UnitTypeScout1", 0.0f, 2);
      

        // NO BUILDINGS
        List<Vector<int>> unitLocationsNorth = new List<Vector<int>>{
			new Vector<int> { X = 213, Z = 265}, 
			new Vector<int> { X = 237, Z = 226}
			
		};

        // The flip branch uses the same node coordinates as the other branch. It differs by the
        // trailing 2 on the north and north-mid resources and the north and center victory nodes,
        // and by this call. These two defender spots are raw integers, not converted with
        // XMetersToFraction like the node positions.
        UtilsCH_PlaceStartingDefendersAtNodes(unitLocationsNorth, 4);
		}

        // set up objective victory points
        List<Vector<float>> posVictoryPoint = new List<Vector<float>>{new Vector<float>{X = XMetersToFraction(129), Z = ZMetersToFraction(270)}, 
																	new Vector<float>{X = XMetersToFraction(351), Z = ZMetersToFraction(290)}};
		// Two objective positions, 129,270 and 351,290 meters, each a few meters from one of the
		// human starts.
		UtilsNC_SetUpVictoryPointTriggers(posVictoryPoint);
                                              
		// set up enemy AI
		List<int> aiPlayerType = new List<int>{0, 0, 0, 1, 1, 1, 2, 2, 2 };

        // aiPlayerType lists nine entries in three groups of three: types 0, 1 and 2.
        UtilsNC_CreateAIFuncTrigger( aiPlayerType, isFlipMode );
        

        // Pesky protip
        CreateTrigger("PRO_TIP", true, true);
        // The protip is the only effect on this trigger.
        TriggerEffect_ShowProtip("TIP_B04_CityDefense");


		//quest for objectives.
		UtilsNC_GlobalObjectives(isFlipMode, bIsPlayer3Human, "ARGOS");

        // set Hero's ability cooldowns based on the toughness of the enemy heroes
		if ( isFlipMode == true )
		{
			// Enemy hero ability triggers are set up only in flip mode.
			UtilsCH_SetUpEnemyHeroAbilityTriggers();
		}

		// adaptive armies
		int adaptiveArmySize = bIsPlayer3Human?24:18;
		// The army size is 24 when player 3 is human and 18 otherwise. The point 355,297 is passed
		// as raw values, unlike the converted start locations.
		UtilsNC_SetUpAdaptiveArmySpawn(7, 4, 45f, adaptiveArmySize, new Vector<float> {X = 355, Z = 297}, isFlipMode); 
 		// The three calls pass the pairs 6/3, 12/6 and 20/10, so the second value is always half
 		// the first.
 		UtilsNC_PointDifferenceAttack( 6, 3, new Vector<float>
		{ X = 355, Z = 297 }); 
		UtilsNC_PointDifferenceAttack( 12, 6, new Vector<float>
		{ X = 355, Z = 297 }); 
		UtilsNC_PointDifferenceAttack( 20, 10, new Vector<float>
		{ X = 355, Z = 297 }); 
	  
        // set up rioters
       List<int> rioterNumbers = new List<int>{ 1, 2, 3, 4, 5, 6, 7, 8 };
       
       // All eight rioter variables are set to 2 here, before the loop below removes numbers, so
       // unused rioters keep that value.
       CreateTrigger("InitializeQVs", true, true);
       rioterNumbers.ForEach(i => {
           TriggerEffect_QuestVarSet("Rioter" + i, 2);
        });

        // Rioter camps are built only in repeatable mode; otherwise the variables keep the value 2
        // from the trigger above.
        if ( isRepeatable == true )
        {
			// The list is read with loc - 1, so entry k - 1 must hold the position of rioter k;
			// changing the order moves a rioter to another spot.
			List<Vector<float>> riotLocs = new List<Vector<float>>
			{ 
				new Vector<float> { X = 214, Z = 224 }, new Vector<float> { X = 158, Z = 179 }, 
				new Vector<float> { X = 191, Z = 222 }, new Vector<float> { X = 145, Z = 135 },
				new Vector<float> { X = 209, Z = 275 }, new Vector<float> { X = 109, Z = 067 },  
				new Vector<float> { X = 178, Z = 229 }, new Vector<float> { X = 196, Z = 160 }
			};
		  
			// Random rioter location stuff
			for (int i = 0 ; i < 3 ; ++i)
			{
				// select a random rioter location
				int loc = rioterNumbers[RandInt(0, rioterNumbers.Count -1)];
				// Removing the chosen number keeps the three picks distinct: the first draw is
				// from eight numbers, the next from seven, then six.
				rioterNumbers.Remove(loc);
				
				// create the new camp
				Vector<float> pos = riotLocs[loc - 1];
				// Each camp goes to player 7 and is tied to quest variable "Rioter" + loc. Its
				// last argument grows with the pass: 7, 14, 21.
				UtilsCA_MakeCampAtLoc(7, "", "npc_sp_swordsman", 0, 5.0f, GetTriggerLocationString(pos.X, pos.Z),null, 
					XMetersToFraction(pos.X), 
					ZMetersToFraction(pos.Z),
					"Rioter" + loc,
					7 * (i + 1));
					
				//create a new trigger to turn the new camp on.
				CreateTrigger("TurnOnRioters" + i); 
				// The delays fall in separate windows: 180–270 on the first pass, 360–450 on the
				// second and 540–630 on the third. So the camps always turn on in loop order.
				TriggerCondition_Timer(180f * (i+1) + RandFloat(0f, 90f));
				// Setting the variable from 2 to 0 is the change this trigger makes to the camp's
				// variable.
				TriggerEffect_QuestVarSet("Rioter" + loc, 0);
				TriggerEffect_FlareMinimap(1, 1f, GetTriggerLocationString(pos.X, pos.Z), "false");
				if (bIsPlayer3Human)
				{
					// Player 3 gets the same minimap flare only when human.
					TriggerEffect_FlareMinimap(3, 1f, GetTriggerLocationString(pos.X, pos.Z), "false");
				}
    		}
		}
       
		// Add hero protip triggers if the human is not defending on this mode
		if ( isFlipMode == false )
		{
			// The three hero protips below are created only outside flip mode.
			CreateTrigger("_HERO_REMINDER_PROTIP", true, true);
			TriggerEffect_ShowProtip("TIP_B04_Hero_Reminder_Good");
			
			CreateTrigger("_HERO_ABILITIESREMINDER_PROTIP", true, true);
			TriggerEffect_ShowProtip("TIP_B04_Abilities_Reminder_Good");
			
			// Hero respawn reminder
			CreateTrigger("_HERO_RESPAWN_PROTIP", true, true);
			TriggerEffect_ShowProtip("TIP_B04_Hero_Respawn");
			TriggerEffect_QuestVarSet("HERO_RESPAWNING_ALREADY", 1); // Use this to prevent the hero respawn triggering repeatedly while he's just standing around
			// Allowing two heroes with a human player 3 means the check below fires only once the
			// combined count across players 1 and 3 drops below the number of heroes expected.
			int heroCount = 1;
			if ( bIsPlayer3Human == true )
			{
				heroCount = 2;
			}            
            TriggerCondition_PlayerUnitCountCoop(1, 3, "NPC_NorthernHero01", "<", heroCount);
			// The effect above sets the variable this condition tests, so after one firing the
			// trigger stays blocked until the variable drops below 1 again.
			TriggerCondition_QuestVarCheck("HERO_RESPAWNING_ALREADY", "<", 1);

		}
		else
		{
			// In flip mode the evil-side reminder and abilities tip replace the good-side ones,
			// and no respawn reminder is made.
			CreateTrigger("_EVIL_REMINDER_PROTIP", true, true);
			TriggerEffect_ShowProtip("TIP_B04_Hero_Reminder_Evil");
			
			CreateTrigger("_HERO_ABILITIESREMINDER_PROTIP", true, true);
			TriggerEffect_ShowProtip("TIP_B04_Abilities_Reminder_Evil");
		}
					
		// The factory reminder is created in both modes.
		CreateTrigger("_FACTORY_REMINDER_PROTIP", true, true);
		TriggerEffect_ShowProtip("TIP_B04_Factory_Reminder");
        
        if (bIsPlayer3Human)
			{
				// The co-op protip is created only when player 3 is human.
				CreateTrigger("_COOP_PROTIP", true, true);
				TriggerEffect_ShowProtip("TIP_B04_Coop_Gameplay");
			}
				



   }
}
