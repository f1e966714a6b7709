using System;
using System.Collections.Generic;

public partial class RMScript : RandomMap {
	public Dictionary<string, TerrainData> terrainList = new Dictionary<string, TerrainData>();
	public Dictionary<TerrainPickerRegionType, AnimalCollective> animalList = new Dictionary<TerrainPickerRegionType, AnimalCollective>();
	private Class playerGroupingClass = new Class("player Grouping");
	private string m_PopupTextResourceBonus = "{61954}";
	/// <summary>
	/// The trigger and name counters start at 1001, and each helper that uses one advances it after
	/// every successful call, so every generated trigger, army and object name stays unique.
	/// </summary>
	private int m_CurrentCTTriggerIndex = 1001;
	private int m_CurrentCHTriggerIndex = 1001;
	private int m_TechStatusActive = 2;
	private int m_TechStatusObtainable = 1;
	private int[] m_TechData_Start = new int[] { 74, 113, 780, 833, 1916, 1420, 1576, 2364 };
	private int[,] m_TechData_Age = new int[,] { { 0, 1, 2 }, { 110, 111, 112 }, { 773, 774, 775 }, { 830, 831, 832 }, { 1917, 1918, 1919 }, { 1483, 1418, 1419 }, { 1573, 1574, 1575 }, { 2365, 2366, 2367 } };
	private int[,] m_TechData_ChampionAge = new int[,] { { 0, 1498, 1179 }, { 110, 111, 112 }, { 1777, 1499, 1181 }, { 1757, 1500, 1180 }, { 1917, 1992, 1993 }, { 1483, 1501, 1505 }, { 1744, 1646, 1648 }, { 2365, 2467, 2468 } };
	private int[,] m_TechData_DummyAge = new int[,] { { -1, -1, -1 }, { 442, 443, 444 }, { -1, -1, -1 }, { -1, -1, -1 }, { -1, -1, -1 }, { 1484, -1, -1 }, { -1, -1, -1 }, { -1, -1, -1 } };
	private int _gtCurrentTrackingIndex = 1001;
	private readonly int _gtLevelsPerTier = 5;
	private readonly int _gtMaxPlayerLevel = 40;
	private readonly float[] _gtNuggetHp = new float[] { 150f, 180f, 225f, 450f, 700f };
	private readonly float[] _gtNuggetMeleeDps = new float[] { 0.18f, 0.18f, 0.27f, 0.55f, 0.7f };
	private readonly float[] _gtNuggetRangedDps = new float[] { 0.15f, 0.15f, 0.27f, 0.55f, 0.7f };
	private readonly string _gtPlayerTier = "GT_PlayerTier";
	private readonly int _gtStartingPlayerLevel = 20;
	private int m_CurrentCampIndex = 1001;
	private int m_CurrentGroupIndex = 1001;
	private int m_CurrentForceCompleteIndex = 1;
	private int m_CurrentObjectIndex = 1;
	private int m_CurrentAreaIndex = 1;
	private int m_MaxPopAllowed = 180;
	private string m_DefaultTerrain = "Persian Rock";
	private int m_EnemyAttackPlayerID = 2;

	int Core_MakeCampInArea(
	int playerID,
	string strFactoryUnit,
	string strDeployUnit,
	float nStartDelay,
	float nSpawnInterval,
	string strTargetLoc ,
	bool bForceArmy ,
	Class cSpawnerClass,
	Area spawnArea ,
	float nEdgeDist ,
	float nClassDist ,
	string strCampGrouping ,
	float offsetX ,
	float offsetZ ,
	bool bRotate ,
	string strReqQuestVar,
	int MaintainCount,
	int nPredefinedArmyID)
	{
		// Returns -1 before any army, object or trigger is created, so m_CurrentCampIndex is not
		// advanced and the next camp reuses the same name index.
		if ((spawnArea == null) || string.IsNullOrEmpty(strFactoryUnit))
		{
			return -1;
		}
		
		float FactoryLocX = 0.0f;
		float FactoryLocZ = 0.0f;
		
		string TriggerNamePrefix =  "UtilsCA_CAMPA_";
		string strForceReinforcements = "true";
		string strFactoryLocationAsString = null;
		
		// Trigger variables
		int iTriggerMoveArmy = -1;
		int iTriggerLoop = -1;
		int iTriggerSpawner = -1;
		
		// Deployment army
		int nArmyID_Deployment = nPredefinedArmyID;
		// A caller can pass an existing army ID so that several camps deploy into one shared army.
		// Any other value than -1 is used exactly as given.
		if( nArmyID_Deployment == -1 )
		{
			nArmyID_Deployment= CreateArmy(playerID, TriggerNamePrefix + m_CurrentCampIndex + "_ARMY_DEPLOY");
		}
		
		// Do factory setup
		ObjectDef factory = new ObjectDef(TriggerNamePrefix + m_CurrentCampIndex + "_FACTORY");
		factory.AddItem(strFactoryUnit, 1, 0);
		factory.AddToClass(cSpawnerClass);
		// Zero or a negative distance adds no constraint, so the factory may sit right at the area
		// edge or next to other spawners.
		if (nEdgeDist > 0.0)
		{
			EdgeDistanceConstraint edgeConstraint = new EdgeDistanceConstraint(TriggerNamePrefix + m_CurrentCampIndex + "_EDGE", spawnArea, nEdgeDist);
			factory.AddConstraint(edgeConstraint);
		}
		if (nClassDist > 0.0)
		{
			ClassDistanceConstraint classDistConstraint = new ClassDistanceConstraint(TriggerNamePrefix + m_CurrentCampIndex + "_CLASS", cSpawnerClass, nClassDist);
			factory.AddConstraint(classDistConstraint);
		}
		// The position is read back from the unit actually placed, so the deploy point is wherever
		// the factory ended up and not the centre of the area.
		factory.PlaceInArea(playerID, spawnArea, 1);
		// put setup triggers together
		// strFactoryLocationAsString
		GetUnitPosition(factory.GetUnitPlacedOfPlayer(playerID), out FactoryLocX, out FactoryLocZ);
		strFactoryLocationAsString = GetTriggerLocationString(FactoryLocX, FactoryLocZ);
		
		int nArmyID_Spawn = CreateArmy(playerID, TriggerNamePrefix + m_CurrentCampIndex + "_ARMY_SPAWN");
		AddUnitsToArmy(playerID, nArmyID_Spawn, factory.mID);
		
		if( !string.IsNullOrEmpty(strCampGrouping) )
		{
			UtilsAH_AddGrouping(
			playerID,
			strCampGrouping,
			FactoryLocX + offsetX,
			FactoryLocZ + offsetZ,
			TriggerNamePrefix,
			m_CurrentCampIndex,
			bRotate
			);
		}
		
		if(!string.IsNullOrEmpty(strTargetLoc))
		{
			if( bForceArmy )
			{
				iTriggerLoop = CreateTrigger(TriggerNamePrefix + m_CurrentCampIndex + "_TRIGGER_LOOP", false, false, true);
				TriggerCondition_Timer(19.0f);
				TriggerEffect_ArmyMove(playerID, nArmyID_Deployment, strTargetLoc, "true");
			}
			
			iTriggerMoveArmy = CreateTrigger(TriggerNamePrefix + m_CurrentCampIndex + "_TRIGGER_MOVE", false, false);
			// Passing iTriggerLoop links the forced re-move loop to the move effect, as in
			// Core_MakeCampAtLoc. It stays -1 when bForceArmy is false.
			TriggerEffect_ArmyMove(playerID, nArmyID_Deployment, strTargetLoc, "true", iTriggerLoop);
		}
		
		// The spawner repeats every nSpawnInterval seconds. It deploys only while every condition
		// below holds at the same time.
		iTriggerSpawner = CreateTrigger(TriggerNamePrefix + m_CurrentCampIndex + "_TRIGGER_SPAWN", true, false, true );
		TriggerCondition_Timer(nSpawnInterval);
		
		// The factory has to stay within 10 of its placed location. If it is gone or moved,
		// spawning stops.
		if(nArmyID_Spawn > -1)
		{
			TriggerCondition_ArmyDistanceToPoint(
			playerID,
			nArmyID_Spawn,
			strFactoryLocationAsString,
			"<",
			10
			);
		}
		
		if (MaintainCount > 0)
		{
			TriggerCondition_PlayerUnitCount(playerID, strDeployUnit, "<", MaintainCount);
		}
		
		if(!string.IsNullOrEmpty(strReqQuestVar))
		{
			TriggerCondition_QuestVarCheck(strReqQuestVar, "==", 0);
		}
		
		// Fail-safe for mem crashes - be on the safe side.
		TriggerCondition_PlayerPopulation(playerID, "<", m_MaxPopAllowed);
		TriggerCondition_QuestVarCheck("ATTACK_COMPLETE", "==", 0);
		
		// The deploy effect always places exactly one unit of strDeployUnit per firing.
		TriggerEffect_ArmyDeploy(playerID, nArmyID_Deployment, strDeployUnit, strFactoryLocationAsString, 1, strForceReinforcements);
		// The move trigger is fired after each deploy, so newly spawned units are sent on to
		// strTargetLoc as well.
		if(iTriggerMoveArmy > -1)
		{
			TriggerEffect_FireEvent(iTriggerMoveArmy);
		}
		
		// Wait for the midline to have arrived, then fire the spawner.
		if(nStartDelay > 0.0)
		{
			// Midline players get nothing - they have to wait for the middle to arrive and for the first attacks to spawn.
			SetTriggerActive(false);
			CreateTrigger(TriggerNamePrefix + m_CurrentCampIndex + "_TRIGGER_START", true, false);
			TriggerCondition_Timer(nStartDelay);
			TriggerEffect_FireEvent(iTriggerSpawner);
		}
		
		m_CurrentCampIndex++;
		
		return iTriggerSpawner;
	}
	
	int Core_MakeCampAtLoc(
	int playerID,
	string strFactoryUnit,
	string strDeployUnit,
	float nStartDelay,
	float nSpawnInterval,
	string strTargetLoc ,
	bool bForceArmy ,
	Class cSpawnerClass,
	float locX,          // These are percentages
	float locZ ,          // These are percentages
	string strCampGrouping ,
	float offsetX ,
	float offsetZ ,
	bool bRotate ,
	string strReqQuestVar,
	int MaintainCount,
	List<Constraint> factoryConstraints,          // pass null if not used.
	float minFactoryDistance,
	float maxFactoryDistance,
	float nLoopDelay,
	int nPredefinedArmyID
	)
	{
		float FactoryLocX= 0.0f;
		float FactoryLocZ= 0.0f;
		
		string TriggerNamePrefix =  "UtilsCA_CAMPL_";
		string strForceReinforcements = "true";
		string strFactoryLocationAsString = null;
		
		// Trigger variables
		int iTriggerMoveArmy = -1;
		int iTriggerLoop = -1;
		int iTriggerSpawner = -1;
		int nArmyID_Spawn = -1;
		
		// Deployment army
		int nArmyID_Deployment = nPredefinedArmyID;
		if( nArmyID_Deployment == -1 )
		{
			nArmyID_Deployment= CreateArmy(playerID, TriggerNamePrefix + m_CurrentCampIndex + "_ARMY_DEPLOY");
		}
		
		// With no factory unit, no spawn army exists, so the distance check below is skipped and
		// the camp can never be shut down by losing a building.
		if( !string.IsNullOrEmpty(strFactoryUnit) )
		{
			// Do factory setup
			ObjectDef factory = new ObjectDef(TriggerNamePrefix + m_CurrentCampIndex + "_FACTORY");
			factory.AddItem(strFactoryUnit, 1, 0);
			factory.SetMinDistance(minFactoryDistance);
			factory.SetMaxDistance(maxFactoryDistance);
			factory.AddToClass(cSpawnerClass);
			if(factoryConstraints != null)
			{
				foreach (Constraint c in factoryConstraints)
					factory.AddConstraint(c);
			}
			
			factory.PlaceAtLoc(playerID, locX, locZ, 1);
			// put setup triggers together
			// strFactoryLocationAsString
			GetUnitPosition(factory.GetUnitPlacedOfPlayer(playerID), out FactoryLocX, out FactoryLocZ);
			strFactoryLocationAsString = GetTriggerLocationString(FactoryLocX, FactoryLocZ);
			
			nArmyID_Spawn = CreateArmy(playerID, TriggerNamePrefix + m_CurrentCampIndex + "_ARMY_SPAWN");
			AddUnitsToArmy(playerID, nArmyID_Spawn, factory.mID);
		}
		else
		{
			// Without a factory, units deploy at the fixed converted point. Placement distances
			// and constraints are then ignored.
			FactoryLocX = XFractionToMeters(locX);
			FactoryLocZ = ZFractionToMeters(locZ);
			strFactoryLocationAsString = GetTriggerLocationString(FactoryLocX, FactoryLocZ);
		}
		
		if( !string.IsNullOrEmpty(strCampGrouping) )
		{
			UtilsAH_AddGrouping(
			playerID,
			strCampGrouping,
			FactoryLocX + offsetX,
			FactoryLocZ + offsetZ,
			TriggerNamePrefix,
			m_CurrentCampIndex,
			bRotate
			);
		}
		
		if(!string.IsNullOrEmpty(strTargetLoc))
		{
			if( bForceArmy )
			{
				iTriggerLoop = CreateTrigger(TriggerNamePrefix + m_CurrentCampIndex + "_TRIGGER_LOOP", false, false, true);
				TriggerCondition_Timer(nLoopDelay);
				TriggerEffect_ArmyMove(playerID, nArmyID_Deployment, strTargetLoc, "true");
			}
			
			iTriggerMoveArmy = CreateTrigger(TriggerNamePrefix + m_CurrentCampIndex + "_TRIGGER_MOVE", false, false);
			// Passing iTriggerLoop links the forced re-move loop to the move effect. It stays -1
			// when bForceArmy is false or no target is given.
			TriggerEffect_ArmyMove(playerID, nArmyID_Deployment, strTargetLoc, "true", iTriggerLoop);
		}
		
		iTriggerSpawner = CreateTrigger(TriggerNamePrefix + m_CurrentCampIndex + "_TRIGGER_SPAWN", true, false, true );
		// An interval of 5 seconds or less raises this spawner to priority 4.
		if(nSpawnInterval <= 5) // Needs to be lower than others when it is the first thing to spawn or it will not be ready in time
			SetTriggerPriority(4);
		TriggerCondition_Timer(nSpawnInterval);
		
		if(nArmyID_Spawn> -1)
		{
			TriggerCondition_ArmyDistanceToPoint(
			playerID,
			nArmyID_Spawn,
			strFactoryLocationAsString,
			"<",
			10
			);
		}
		
		if (MaintainCount > 0)
		{
			// Not <= because of Army has 1 member leaving bug
			TriggerCondition_PlayerUnitCount(playerID, strDeployUnit, "<", MaintainCount);
		}
		
		if(!string.IsNullOrEmpty(strReqQuestVar))
		{
			TriggerCondition_QuestVarCheck(strReqQuestVar, "==", 0);
		}
		
		// Fail-safe for mem crashes - be on the safe side.
		TriggerCondition_PlayerPopulation(playerID, "<", m_MaxPopAllowed);
		TriggerCondition_QuestVarCheck("ATTACK_COMPLETE", "==", 0);
		
		TriggerEffect_ArmyDeploy(playerID, nArmyID_Deployment, strDeployUnit, strFactoryLocationAsString, 1, strForceReinforcements);
		if(iTriggerMoveArmy > -1)
		{
			TriggerEffect_FireEvent(iTriggerMoveArmy);
		}
		
		// Wait for the midline to have arrived, then fire the spawner.
		if(nStartDelay > 0.0)
		{
			// Midline players get nothing - they have to wait for the middle to arrive and for the first attacks to spawn.
			SetTriggerActive(false);
			CreateTrigger(TriggerNamePrefix + m_CurrentCampIndex + "_TRIGGER_START", true, false);
			TriggerCondition_Timer(nStartDelay);
			TriggerEffect_FireEvent(iTriggerSpawner);
		}
		
		m_CurrentCampIndex++;
		
		return iTriggerSpawner;
	}

	/// <summary>
	/// Builds the map in a fixed order: load the scenario, place the external objects, run the GT
	/// init, then create the armies and triggers that depend on the loaded map.
	/// </summary>
	public override void Main()
	{
		// Configure important global settings.
		UtilsGT_PreInit();
		SetStatusText("",0.01f);
		// Load the scenario.  This must be done first.
		string scenarioFile = VariableGet("scenarioFile", "");
		// Without a scenario file nothing is generated. The map stops here and the status text
		// shows the failure.
		if(string.IsNullOrEmpty(scenarioFile))
		{
			SetStatusText("Failed to load. Invalid scenarioFile.",1.0f);
			return;
		}
		GetTerrain(m_DefaultTerrain);
		InitializeFromScenario(scenarioFile);
		
		// Skip beautify, as it can mess up the ring around Bab.
		SetSkipBeautify(true);
		
		// Create a class for AI attacks to learn where important zones are.
		Class StuffToAttack = new Class("questTargets");
		// This constraint is created but never attached to anything in this method.
		ClassDistanceConstraint awayFromAttackTarget = new ClassDistanceConstraint("quest target constraint", StuffToAttack, 30);
		
		PlaceExternalObjects(StuffToAttack);
		
		UtilsGT_Init();
		FinishMapVisuals();
		
		// Set up AI.
		
		PostInitSetup(StuffToAttack);
		
		SetStatusText("Done.", 1.0f);
	}
	
	void FinishMapVisuals()
	{
		
	}
	
	void PostInitSetup(Class cSpawnerClass)
	{
		// Convert the first barracks - this needs to be done late, as it may destroy doodads.
		ObjectDef myBarracks = new ObjectDef("secondBarracks");
		// Barracks placement runs after the scenario and external objects exist, so whatever it
		// displaces is already on the map.
		myBarracks.AddItem(UtilsCH_GetCivFactory_INF01(1), 1,0.0f);
		// The position is given in meters and converted to fractions, because PlaceAtLoc takes
		// fractions.
		myBarracks.PlaceAtLoc(1,XMetersToFraction(92),ZMetersToFraction(78),1);	//Where capital 1 is
		
		// Repeating waves are scheduled only for arrival times strictly below this value.
		float ourTimerEnd = 1200f;
		UtilsAH_ConvertAreaToTriggerString("Player1");
		
		// Enemy attack waves.
		// These are dictionaries of key-value pairs, setting the key string as unit name and the value int as how
		// many of those units to spawn
		Dictionary<string, int> attack1 = new Dictionary<string, int>();
		Dictionary<string, int> attack2 = new Dictionary<string, int>();
		Dictionary<string, int> attack4 = new Dictionary<string, int>();
		Dictionary<string, int> attack5 = new Dictionary<string, int>();
		Dictionary<string, int> attack6 = new Dictionary<string, int>();
		Dictionary<string, int> attack7 = new Dictionary<string, int>();
		Dictionary<string, int> attack8 = new Dictionary<string, int>();
		Dictionary<string, int> attack9 = new Dictionary<string, int>();
		Dictionary<string, int> attack10 = new Dictionary<string, int>();
		Dictionary<string, int> attack11 = new Dictionary<string, int>();
		Dictionary<string, int> attack12 = new Dictionary<string, int>();
		Dictionary<string, int> attack13 = new Dictionary<string, int>();
		Dictionary<string, int> attack14 = new Dictionary<string, int>();
		Dictionary<string, int> attack15 = new Dictionary<string, int>();
		Dictionary<string, int> attack16 = new Dictionary<string, int>();
		Dictionary<string, int> attack17 = new Dictionary<string, int>();
		Dictionary<string, int> attack18 = new Dictionary<string, int>();
		attack1.Add("Ba_Sie_SiegeTower", 1);
		attack2.Add("Ba_Inf_Spearman", 4);
		attack2.Add("Ba_Arc_Slinger", 4);
		attack4.Add("Ba_Inf_Spearman", 8);
		attack4.Add("Ba_Inf_ShieldBearer", 3);
		attack5.Add("Ba_Inf_Spearman", 7);
		attack5.Add("Ba_Inf_ShieldBearer", 3);
		attack6.Add("Ba_Inf_Spearman", 10);
		attack6.Add("Ba_Inf_ShieldBearer", 5);
		attack7.Add("Ba_Cav_Lancer", 3);
		attack8.Add("Ba_Inf_Spearman", 12);
		attack8.Add("Ba_Inf_ShieldBearer", 6);
		attack8.Add("Ba_Arc_Slinger", 2);
		attack8.Add("Ba_Cav_Lancer", 2);
		attack9.Add("Ba_Inf_Spearman", 5);
		attack9.Add("Ba_Arc_Slinger", 2);
		attack9.Add("Ba_Inf_ShieldBearer", 2);
		attack9.Add("Ba_Sie_SiegeTower", 1);
		attack10.Add("Ba_Inf_Spearman", 7);
		attack10.Add("Ba_Inf_ShieldBearer", 3);
		attack11.Add("Ba_Cav_Lancer", 2);
		attack11.Add("Ba_Arc_Slinger", 2);
		attack12.Add("Ba_Inf_Spearman", 4);
		attack12.Add("Ba_Arc_Slinger", 2);
		attack12.Add("Ba_Sie_SiegeTower", 1);
		attack13.Add("Ba_Inf_Spearman", 4);
		attack13.Add("Ba_Cav_Lancer", 3);
		attack13.Add("Ba_Inf_ShieldBearer", 2);
		attack14.Add("Ba_Inf_Spearman", 4);
		attack15.Add("Ba_Inf_Spearman", 2);
		attack15.Add("Ba_Arc_Slinger", 2);
		attack15.Add("Ba_Cav_Lancer", 2);
		attack15.Add("Ba_Inf_ShieldBearer", 2);
		attack16.Add("Ba_Inf_Spearman", 5);
		attack16.Add("Ba_Inf_ShieldBearer", 2);
		attack17.Add("Ba_Cav_Lancer", 3);
		attack18.Add("Ba_Cav_Lancer", 2);
		float initialAttack1ArrivalTime = 420;
		float delayBetweenAttack1Waves = 120;
		float initialAttack2ArrivalTime = 480;
		float delayBetweenAttack2Waves = 120;
		float initialAttack3ArrivalTime = 540;
		float delayBetweenAttack3Waves = 120;
		
		// Vector coordinates here are in meters. The helpers below pass them straight to
		// GetTriggerLocationString.
		RMScript.Vector<float> allySpawnLocations = new RMScript.Vector<float>(32, 170); //After a 10-minute travel time from here, enemies will encounter their allies the Sumerians
		RMScript.Vector<float> enemySpawnLocations = new RMScript.Vector<float>(124, 19); //After a 10-minute travel time, enemies will encounter their allies the Babylonians
		
		List<RMScript.Vector<float>> middlePingLocations = new List<RMScript.Vector<float>>();
		middlePingLocations.Add(new RMScript.Vector<float>(164, 190)); //bottom of south mid
		middlePingLocations.Add(new RMScript.Vector<float>(188, 132)); //ATTACK target 1
		middlePingLocations.Add(new RMScript.Vector<float>(188, 64)); //ATTACK target 2
		
		RMScript.Vector<float> allyAttackMoveTarget = new RMScript.Vector<float>(82, 95); //Ally attack move target at south mid left gate
		
		//Spawn delayed waves of enemies
		//First, get our super-variant SiegeTower
		int siegeTowerArmyID00 = spawnFirstSiegeTower(7, "siegeTower00", attack1, 30, allySpawnLocations, enemySpawnLocations);
		//Schedule with two triggers: Schedule the wave soon after the spawn of the first one and once when it spawns to convert
		convertToMedianAlly(7, 4, "convertSiege00", siegeTowerArmyID00, enemySpawnLocations);
		//Schedule a ping to be shown when this wave first spawns
		pingMap("pingWave00", 30, allySpawnLocations);
		
		// These later towers deploy only when their timer fires. For example, siegeTower2 appears
		// at 540 seconds, together with its ping.
		int siegeTowerArmyID01 = spawnAndReliablyMove(7, "siegeTower01", attack1, 120, 10, allySpawnLocations, enemySpawnLocations, false, "Passive");
		//Schedule with two triggers: Schedule the wave soon after the spawn of the first one and once when it spawns to convert
		convertToMedianAlly(7, 4, "convertSiege01", siegeTowerArmyID01, enemySpawnLocations);
		//Schedule a ping to be shown when this wave first spawns
		pingMap("pingWave01", 120, allySpawnLocations);
		
		int siegeTowerArmyID02 = spawnAndReliablyMove(7, "siegeTower02", attack1, 200, 10, allySpawnLocations, enemySpawnLocations, false, "Passive");
		//Schedule with two triggers: Schedule the wave soon after the spawn of the first one and once when it spawns to convert
		convertToMedianAlly(7, 4, "convertSiege02", siegeTowerArmyID02, enemySpawnLocations);
		//Schedule a ping to be shown when this wave first spawns
		pingMap("pingWave02", 200, allySpawnLocations);
		
		int siegeTowerArmyID1 = spawnAndReliablyMove(7, "siegeTower1", attack1, 300, 10, allySpawnLocations, enemySpawnLocations, false, "Passive");
		//Schedule with two triggers: Schedule the wave soon after the spawn of the first one and once when it spawns to convert
		convertToMedianAlly(7, 4, "convertSiege1", siegeTowerArmyID1, enemySpawnLocations);
		//Schedule a ping to be shown when this wave first spawns
		pingMap("pingWave1", 300, allySpawnLocations);
		
		int siegeTowerArmyID2 = spawnAndReliablyMove(7, "siegeTower2", attack1, 540, 10, allySpawnLocations, enemySpawnLocations, false, "Passive");
		//Schedule with two triggers: Schedule the wave soon after the spawn of the first one and once when it spawns to convert
		convertToMedianAlly(7, 4, "convertSiege2", siegeTowerArmyID2, enemySpawnLocations);
		//Schedule a ping to be shown when this wave first spawns
		pingMap("pingWave2", 540, allySpawnLocations);
		
		int siegeTowerArmyID3 = spawnAndReliablyMove(7, "siegeTower3", attack1, 720, 10, allySpawnLocations, enemySpawnLocations, false, "Passive");
		//Schedule with two triggers: Schedule the wave soon after the spawn of the first one and once when it spawns to convert
		convertToMedianAlly(7, 4, "convertSiege3", siegeTowerArmyID3, enemySpawnLocations);
		//Schedule a ping to be shown when this wave first spawns
		pingMap("pingWave3", 720, allySpawnLocations);
		
		int siegeTowerArmyID4 = spawnAndReliablyMove(7, "siegeTower4", attack1, 840, 10, allySpawnLocations, enemySpawnLocations, false, "Passive");
		//Schedule with two triggers: Schedule the wave soon after the spawn of the first one and once when it spawns to convert
		convertToMedianAlly(7, 4, "convertSiege4", siegeTowerArmyID4, enemySpawnLocations);
		//Schedule a ping to be shown when this wave first spawns
		pingMap("pingWave4", 840, allySpawnLocations);
		
		int siegeTowerArmyID5 = spawnAndReliablyMove(7, "siegeTower5", attack1, 960, 10, allySpawnLocations, enemySpawnLocations, false, "Passive");
		//Schedule with two triggers: Schedule the wave soon after the spawn of the first one and once when it spawns to convert
		convertToMedianAlly(7, 4, "convertSiege5", siegeTowerArmyID5, enemySpawnLocations);
		//Schedule a ping to be shown when this wave first spawns
		pingMap("pingWave5", 960, allySpawnLocations);
		
		int siegeTowerArmyID6 = spawnAndReliablyMove(7, "siegeTower6", attack1, 1080, 10, allySpawnLocations, enemySpawnLocations, false, "Passive");
		//Schedule with two triggers: Schedule the wave soon after the spawn of the first one and once when it spawns to convert
		convertToMedianAlly(7, 4, "convertSiege6", siegeTowerArmyID6, enemySpawnLocations);
		//Schedule a ping to be shown when this wave first spawns
		pingMap("pingWave6", 1080, allySpawnLocations);
		
		int siegeTowerArmyID7 = spawnAndReliablyMove(7, "siegeTower7", attack1, 1110, 10, allySpawnLocations, enemySpawnLocations, false, "Passive");
		//Schedule with two triggers: Schedule the wave soon after the spawn of the first one and once when it spawns to convert
		convertToMedianAlly(7, 4, "convertSiege7", siegeTowerArmyID7, enemySpawnLocations);
		//Schedule a ping to be shown when this wave first spawns
		pingMap("pingWave7", 1110, allySpawnLocations);

		// RandInt runs while the map is generated, so each wave's spawn point is fixed at that
		// time, not chosen again in game.
		spawnAndReliablyMove(5, "attackForce1", attack2, 180, 60, middlePingLocations[RandInt(0, middlePingLocations.Count-1)], allyAttackMoveTarget, true, "Agressive");
		spawnAndReliablyMove(5, "attackForce2", attack4, 300, 60, middlePingLocations[RandInt(0, middlePingLocations.Count-1)], allyAttackMoveTarget, true, "Agressive");
		
		spawnAndReliablyMove(5, "attackForce3", attack5, 540, 60, middlePingLocations[RandInt(0, middlePingLocations.Count-1)], allyAttackMoveTarget, true, "Agressive");
		// The lettered follow-ups use fixed indices, so waves 4 and 4b spawn at two different
		// lanes 10 seconds apart.
		spawnAndReliablyMove(5, "attackForce4", attack6, 720, 60, middlePingLocations[0], allyAttackMoveTarget, true, "Agressive");
		spawnAndReliablyMove(5, "attackForce4b", attack7, 730, 60, middlePingLocations[2], allyAttackMoveTarget, true, "Agressive");

		spawnAndReliablyMove(5, "attackForce5", attack8, 840, 60, middlePingLocations[RandInt(0, middlePingLocations.Count-1)], allyAttackMoveTarget, true, "Agressive");

		spawnAndReliablyMove(5, "attackForce6", attack9, 900, 60, middlePingLocations[RandInt(0, middlePingLocations.Count-1)], allyAttackMoveTarget, true, "Agressive");
		
		spawnAndReliablyMove(5, "attackForce7", attack10, 960, 60, middlePingLocations[1], allyAttackMoveTarget, true, "Agressive");
		spawnAndReliablyMove(5, "attackForce7b", attack11, 975, 60, middlePingLocations[2], allyAttackMoveTarget, true, "Agressive");

		spawnAndReliablyMove(5, "attackForce8", attack12, 1080, 60, middlePingLocations[0], allyAttackMoveTarget, true, "Agressive");
		spawnAndReliablyMove(5, "attackForce8b", attack13, 1090, 60, middlePingLocations[1], allyAttackMoveTarget, true, "Agressive");
		spawnAndReliablyMove(5, "attackForce8c", attack14, 1095, 60, middlePingLocations[2], allyAttackMoveTarget, true, "Agressive");

		spawnAndReliablyMove(5, "attackForce9", attack15, 1110, 60, middlePingLocations[RandInt(0, middlePingLocations.Count-1)], allyAttackMoveTarget, true, "Agressive");
		
		//Repeating waves from initialTime to ourTimerEnd
		int i = 0;
		// The first set spawns at 420, 540, 660, 780, 900, 1020 and 1140, which is 7 waves, each
		// with a new numbered army name.
		for (float repetitiveArrivalTime = initialAttack1ArrivalTime; repetitiveArrivalTime < ourTimerEnd; repetitiveArrivalTime += delayBetweenAttack1Waves)
		{
			spawnAndReliablyMove(5, "repeatingAttackForce" + i , attack16, repetitiveArrivalTime, 60, middlePingLocations[RandInt(0, middlePingLocations.Count-1)], allyAttackMoveTarget, true, "Agressive");
			i += 1;
		}
		
		i = 0;
		// This runs from 480 to 1080, which is 6 waves. 1200 is excluded because the test is
		// strictly less than.
		for (float repetitiveArrivalTime = initialAttack2ArrivalTime; repetitiveArrivalTime < ourTimerEnd; repetitiveArrivalTime += delayBetweenAttack2Waves)
		{
			spawnAndReliablyMove(5, "repeatingAttackForceB" + i, attack17, repetitiveArrivalTime, 60, middlePingLocations[RandInt(0, middlePingLocations.Count-1)], allyAttackMoveTarget, true, "Agressive");
			i += 1;
		}
		
		i = 0;
		// This runs from 540 to 1140, which is 6 waves.
		for (float repetitiveArrivalTime = initialAttack3ArrivalTime; repetitiveArrivalTime < ourTimerEnd; repetitiveArrivalTime += delayBetweenAttack3Waves)
		{
			spawnAndReliablyMove(5, "repeatingAttackForceC" + i, attack18, repetitiveArrivalTime, 60, middlePingLocations[RandInt(0, middlePingLocations.Count-1)], allyAttackMoveTarget, true, "Agressive");
			i += 1;
		}
		
		// An always-true trigger applies these stat changes once, as soon as the game starts.
		CreateTrigger("BulkModifyProtoUnit");
		TriggerCondition_Always();
		
	
		// The speed change applies only to player 7's siege towers. Towers already handed to
		// player 4 keep the normal speed.
		TriggerEffect_ModifyProtounit(7, "Ba_Sie_SiegeTower", ModifyProtoUnitFields.Speed, -1.5f);
		TriggerEffect_ModifyProtounit(2, "Ba_Inf_Spearman", ModifyProtoUnitFields.HandBonusVsAbstractSiege, 2f);

		// Players 1 and 3 each get the other's line of sight.
		CreateTrigger("FixCoOpLOS", true, true);
		TriggerEffect_PlayerLOSChange(1, "True", 3);
		TriggerEffect_PlayerLOSChange(3, "True", 1);
	}
	
	
	/// <summary>
	/// Creates one army, deploys every entry of the dictionary at the timer, and then keeps
	/// re-sending the move every timerAttackMoveResendRate seconds. Returns the army ID so that
	/// callers can attach more triggers to it.
	/// </summary>
	int spawnAndReliablyMove(
	int playerID,
	string uniqueArmyName,
	Dictionary<string, int> unitListAndCounts,
	float timer,
	float timerAttackMoveResendRate,
	RMScript.Vector<float> spawnLocMeters,
	RMScript.Vector<float> destinationLocMeters,
	bool attackMove,
	string armyStance
	)
	{
		string spawnLocString = GetTriggerLocationString(spawnLocMeters.X, spawnLocMeters.Z);
		string destinationLocString = GetTriggerLocationString(destinationLocMeters.X, destinationLocMeters.Z);
		
		int armyID = CreateArmy(playerID, uniqueArmyName);
		
//If we're doing an attack move, we need a repeating trigger for SiegeTowerishUnits (because they dismantle when they spawn), but we don't need this for non-attack-move objects (to avoid interfering with BreachControllers)
		int repeatMoveTriggerID = CreateTrigger(uniqueArmyName + "RepeatMove", false, true, true);
		//Attack-move every 10 seconds (presets last time for 8 seconds, so a 10-second cycle prevents some battles from being skipped)
		TriggerCondition_Timer(timerAttackMoveResendRate);
		// bool.ToString() produces "True" or "False", which is passed as the attack-move flag.
		TriggerEffect_ArmyMove(playerID, armyID, destinationLocString, attackMove.ToString());
		
		//Spawn and set to attack-move left
		CreateTrigger(uniqueArmyName + "DeployAndMove");
		TriggerCondition_Timer(timer);
		
		// Each key deploys its count at the same spot. An empty dictionary still creates the army
		// and its triggers but spawns no units.
		foreach (KeyValuePair<string, int> entry in unitListAndCounts)
		{
			TriggerEffect_ArmyDeploy(playerID, armyID, entry.Key, spawnLocString, entry.Value, "False");
		}
		TriggerEffect_ArmySetStance(playerID, armyID, armyStance);
		TriggerEffect_ArmyMove(playerID, armyID, destinationLocString, attackMove.ToString());
		TriggerEffect_FireEvent(repeatMoveTriggerID);	//Start the unnecessary 10-second triggers - we need them for siege towers
		
		return armyID;
	}
	
	/// <summary>
	/// Unlike spawnAndReliablyMove, the deploy trigger here has no timer, so units appear at once
	/// and only the move waits for the timer.
	/// </summary>
	int spawnFirstSiegeTower(
	int playerID,
	string uniqueArmyName,
	Dictionary<string, int> unitListAndCounts,
	float timer,
	RMScript.Vector<float> spawnLocMeters,
	RMScript.Vector<float> destinationLocMeters
	)
	{
		float timerAttackMoveResendRate = 10;
		bool attackMove = false; //Ally A.I. will never attack them due to the next line, and approach to ally is slow anyway
		string armyStance = "Passive"; //No attack
		
		string spawnLocString = GetTriggerLocationString(spawnLocMeters.X, spawnLocMeters.Z);
		string destinationLocString = GetTriggerLocationString(destinationLocMeters.X, destinationLocMeters.Z);
		
		int armyID = CreateArmy(playerID, uniqueArmyName);
		
		//If we're doing an attack move, we need a repeating trigger for SiegeTowerishUnits (because they dismantle when they spawn), but we don't need this for non-attack-move objects (to avoid interfering with BreachControllers)
		int repeatMoveTriggerID = CreateTrigger(uniqueArmyName + "RepeatMove", false, true, true);
		//Attack-move every 10 seconds (presets last time for 8 seconds, so a 10-second cycle prevents some battles from being skipped)
		TriggerCondition_Timer(timerAttackMoveResendRate);
		TriggerEffect_ArmyMove(playerID, armyID, destinationLocString, attackMove.ToString());
		
		//Spawn and set to passive and move left
		CreateTrigger(uniqueArmyName + "Deploy", true, true);
		
		foreach (KeyValuePair<string, int> entry in unitListAndCounts)
		{
			TriggerEffect_ArmyDeploy(playerID, armyID, entry.Key, spawnLocString, entry.Value, "False");
		}
		TriggerEffect_ArmySetStance(playerID, armyID, armyStance);
		
		//Delayed move-left
		CreateTrigger(uniqueArmyName + "Move");
		TriggerCondition_Timer(timer);
		TriggerEffect_ArmyMove(playerID, armyID, destinationLocString, attackMove.ToString());
		TriggerEffect_FireEvent(repeatMoveTriggerID);	//Start the unnecessary 10-second triggers - we need them for siege towers
		
		return armyID;
	}
	
	/// <summary>
	/// Fires once, on the first check that finds the army within 10 of the destination. The army ID
	/// stays the same after conversion, now under newOwnerID.
	/// </summary>
	void convertToMedianAlly(int initialOwnerID, int newOwnerID, string triggerName, int armyID, RMScript.Vector<float> destinationPos)
	{
		string destinationString = GetTriggerLocationString(destinationPos.X, destinationPos.Z);
		
		//Convert to ally when they arrive
		CreateTrigger(triggerName);
		TriggerCondition_ArmyDistanceToPoint(initialOwnerID, armyID, destinationString, "<=", 10);
		TriggerEffect_ArmyConvert(initialOwnerID, armyID, newOwnerID);
	}
	
	/// <summary>
	/// Player 1 always receives the flare. Player 3 receives one only if it is human when the map
	/// is generated.
	/// </summary>
	void pingMap(string pingTriggerName, float time, RMScript.Vector<float> location)
	{
		string pingLocation = GetTriggerLocationString(location.X, location.Z);
		
		CreateTrigger(pingTriggerName);
		TriggerCondition_Timer(time);
		TriggerEffect_FlareMinimap(1, 5, pingLocation, "true");
		
		if(IsPlayerHuman(3))
		{
			TriggerEffect_FlareMinimap(3, 8, pingLocation, "true");
		}
	}
}
