// Stand-in for the game engine's random-map API. The engine is the host of a map script and is not
// rebuilt here: this holds only the members that the script calls, and records what the script
// generates (placed units, armies, triggers with their conditions and effects) so that a host can
// print it and tests can read it. No game is simulated.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

public abstract class RandomMap
{
	public struct Vector<T>
	{
		public T X;
		public T Z;

		public Vector(T x, T z)
		{
			X = x;
			Z = z;
		}
	}

	// ObjectDef is made from a name alone, so it places on the map that is generated on this thread.
	[ThreadStatic] internal static RandomMap Current;

	private readonly Dictionary<string, string> m_Variables = new Dictionary<string, string>();
	private readonly Dictionary<int, int> m_PlayerCivs = new Dictionary<int, int>();
	private readonly HashSet<int> m_HumanPlayers = new HashSet<int>();
	private readonly Dictionary<string, Area> m_Areas = new Dictionary<string, Area>();
	private readonly List<ExternalObject> m_ExternalObjects = new List<ExternalObject>();
	private Random m_Random = new Random();
	private Trigger m_CurrentTrigger;
	private int m_NextObjectDefID;

	public float MapSizeX { get; private set; }
	public float MapSizeZ { get; private set; }
	public string StatusText { get; private set; }
	public float Progress { get; private set; }
	public bool SkipBeautify { get; private set; }
	public readonly List<PlacedUnit> Units = new List<PlacedUnit>();
	public readonly List<Army> Armies = new List<Army>();
	public readonly List<Trigger> Triggers = new List<Trigger>();

	protected RandomMap()
	{
		Current = this;
	}

	public abstract void Main();

	// The host's part: the map variables and the seed of RandInt.
	public void SetVariable(string name, string value)
	{
		m_Variables[name] = value;
	}

	public void SeedRandom(int seed)
	{
		m_Random = new Random(seed);
	}

	public string VariableGet(string name, string defaultValue)
	{
		string value;
		return m_Variables.TryGetValue(name, out value) ? value : defaultValue;
	}

	public void SetStatusText(string text, float progress)
	{
		StatusText = text;
		Progress = progress;
	}

	public TerrainData GetTerrain(string name)
	{
		return new TerrainData();
	}

	public void SetSkipBeautify(bool skip)
	{
		SkipBeautify = skip;
	}

	/// <summary>
	/// Reads a stand-in scenario: plain text, one entry a line, values split by spaces, '#' starts a
	/// comment, every position in meters.
	///   size &lt;x&gt; &lt;z&gt;
	///   player &lt;id&gt; &lt;civ 0-7&gt; &lt;human|ai&gt;
	///   area &lt;name&gt; &lt;centre x&gt; &lt;centre z&gt; &lt;radius&gt;
	///   object &lt;proto unit&gt; &lt;player&gt; &lt;x&gt; &lt;z&gt;
	/// </summary>
	public void InitializeFromScenario(string path)
	{
		int lineNumber = 0;
		foreach (string line in File.ReadAllLines(path))
		{
			lineNumber++;
			string[] f = line.Split('#')[0].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (f.Length == 0)
				continue;
			if (f[0] == "size" && f.Length == 3)
			{
				MapSizeX = Num(f[1]);
				MapSizeZ = Num(f[2]);
			}
			else if (f[0] == "player" && f.Length == 4)
			{
				int player = int.Parse(f[1], CultureInfo.InvariantCulture);
				m_PlayerCivs[player] = int.Parse(f[2], CultureInfo.InvariantCulture);
				if (f[3] == "human")
					m_HumanPlayers.Add(player);
			}
			else if (f[0] == "area" && f.Length == 5)
				m_Areas[f[1]] = new Area(f[1], Num(f[2]), Num(f[3]), Num(f[4]));
			else if (f[0] == "object" && f.Length == 5)
				m_ExternalObjects.Add(new ExternalObject(f[1], int.Parse(f[2], CultureInfo.InvariantCulture), Num(f[3]), Num(f[4])));
			else
				throw new FormatException(path + ":" + lineNumber + ": not a scenario entry: " + line);
		}
	}

	public int GetPlayerCiv(int playerID)
	{
		return m_PlayerCivs[playerID];
	}

	public bool IsPlayerHuman(int playerID)
	{
		return m_HumanPlayers.Contains(playerID);
	}

	public Area GetArea(string name)
	{
		return m_Areas[name];
	}

	public List<ExternalObject> GetExternalObjects()
	{
		return m_ExternalObjects;
	}

	public float XFractionToMeters(float fraction) { return fraction * MapSizeX; }
	public float ZFractionToMeters(float fraction) { return fraction * MapSizeZ; }
	public float XMetersToFraction(float meters) { return meters / MapSizeX; }
	public float ZMetersToFraction(float meters) { return meters / MapSizeZ; }

	public string GetTriggerLocationString(float xMeters, float zMeters)
	{
		return Num(xMeters) + "," + Num(zMeters);
	}

	/// <summary>Between min and max, both included.</summary>
	public int RandInt(int min, int max)
	{
		return m_Random.Next(min, max + 1);
	}

	internal int NewObjectDefID()
	{
		return m_NextObjectDefID++;
	}

	internal int Place(int objectDefID, string name, string protoUnit, int playerID, float xMeters, float zMeters, float rotation, IEnumerable<Class> classes)
	{
		PlacedUnit unit = new PlacedUnit(Units.Count, objectDefID, name, protoUnit, playerID, xMeters, zMeters, rotation, classes.Select(c => c.mName).ToList());
		Units.Add(unit);
		return unit.ID;
	}

	/// <summary>Places a named grouping whole, as one record, at a point in meters.</summary>
	public int PlaceGrouping(int playerID, string grouping, string name, float xMeters, float zMeters, float rotation, Class groupingClass)
	{
		return Place(-1, name, grouping, playerID, xMeters, zMeters, rotation, new[] { groupingClass });
	}

	public void GetUnitPosition(int unitID, out float xMeters, out float zMeters)
	{
		xMeters = Units[unitID].X;
		zMeters = Units[unitID].Z;
	}

	public int CreateArmy(int playerID, string name)
	{
		Armies.Add(new Army(Armies.Count, playerID, name));
		return Armies.Count - 1;
	}

	public void AddUnitsToArmy(int playerID, int armyID, int objectDefID)
	{
		Armies[armyID].UnitIDs.AddRange(Units.Where(u => u.ObjectDefID == objectDefID && u.PlayerID == playerID).Select(u => u.ID));
	}

	// Triggers: CreateTrigger makes the new trigger current, and what follows is added to it.
	public int CreateTrigger(string name, bool active = true, bool runImmediately = false, bool loop = false)
	{
		m_CurrentTrigger = new Trigger(Triggers.Count, name, active, runImmediately, loop);
		Triggers.Add(m_CurrentTrigger);
		return m_CurrentTrigger.ID;
	}

	public void SetTriggerActive(bool active) { CurrentTrigger().Active = active; }
	public void SetTriggerPriority(int priority) { CurrentTrigger().Priority = priority; }

	public void TriggerCondition_Always() { Condition("Always"); }
	public void TriggerCondition_Timer(float seconds) { Condition("Timer", seconds); }
	public void TriggerCondition_ArmyDistanceToPoint(int playerID, int armyID, string location, string op, float distance) { Condition("ArmyDistanceToPoint", playerID, armyID, location, op, distance); }
	public void TriggerCondition_PlayerUnitCount(int playerID, string protoUnit, string op, int count) { Condition("PlayerUnitCount", playerID, protoUnit, op, count); }
	public void TriggerCondition_PlayerPopulation(int playerID, string op, int count) { Condition("PlayerPopulation", playerID, op, count); }
	public void TriggerCondition_QuestVarCheck(string questVar, string op, int value) { Condition("QuestVarCheck", questVar, op, value); }

	public void TriggerEffect_ArmyDeploy(int playerID, int armyID, string protoUnit, string location, int count, string forceReinforcements) { Effect("ArmyDeploy", playerID, armyID, protoUnit, location, count, forceReinforcements); }
	public void TriggerEffect_ArmyMove(int playerID, int armyID, string location, string attackMove) { Effect("ArmyMove", playerID, armyID, location, attackMove); }
	public void TriggerEffect_ArmyMove(int playerID, int armyID, string location, string attackMove, int loopTriggerID) { Effect("ArmyMove", playerID, armyID, location, attackMove, loopTriggerID); }
	public void TriggerEffect_ArmySetStance(int playerID, int armyID, string stance) { Effect("ArmySetStance", playerID, armyID, stance); }
	public void TriggerEffect_ArmyConvert(int playerID, int armyID, int newPlayerID) { Effect("ArmyConvert", playerID, armyID, newPlayerID); }
	public void TriggerEffect_FireEvent(int triggerID) { Effect("FireEvent", triggerID); }
	public void TriggerEffect_FlareMinimap(int playerID, int flareType, string location, string visible) { Effect("FlareMinimap", playerID, flareType, location, visible); }
	public void TriggerEffect_ModifyProtounit(int playerID, string protoUnit, ModifyProtoUnitFields field, float delta) { Effect("ModifyProtounit", playerID, protoUnit, field, delta); }
	public void TriggerEffect_PlayerLOSChange(int playerID, string shared, int otherPlayerID) { Effect("PlayerLOSChange", playerID, shared, otherPlayerID); }
	public void TriggerEffect_QuestVarSet(string questVar, int value) { Effect("QuestVarSet", questVar, value); }

	private Trigger CurrentTrigger()
	{
		if (m_CurrentTrigger == null)
			throw new InvalidOperationException("No trigger has been created yet.");
		return m_CurrentTrigger;
	}

	private void Condition(string name, params object[] args) { CurrentTrigger().Conditions.Add(Call(name, args)); }
	private void Effect(string name, params object[] args) { CurrentTrigger().Effects.Add(Call(name, args)); }

	// Written as a call, e.g. ArmyMove(7, 3, "124,19", "False"), strings quoted.
	private static string Call(string name, object[] args)
	{
		return name + "(" + string.Join(", ", args.Select(a => a is string ? "\"" + a + "\"" : a is float ? Num((float)a) : a.ToString())) + ")";
	}

	private static float Num(string text) { return float.Parse(text, CultureInfo.InvariantCulture); }
	private static string Num(float value) { return value.ToString("0.###", CultureInfo.InvariantCulture); }
}
