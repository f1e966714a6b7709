// Stand-in for the game engine's random-map API: the object, class, area and constraint types that
// the map script uses, and the records of what it generated. Constraints are recorded, not solved.
using System;
using System.Collections.Generic;
using System.Linq;

public class ObjectDef
{
	public readonly int mID;
	public readonly string mName;
	public readonly List<Constraint> mConstraints = new List<Constraint>();
	public float mMinDistance;
	public float mMaxDistance;
	private readonly RandomMap m_Map = RandomMap.Current;
	private readonly List<KeyValuePair<string, int>> m_Items = new List<KeyValuePair<string, int>>();
	private readonly List<Class> m_Classes = new List<Class>();

	public ObjectDef(string name)
	{
		mName = name;
		mID = m_Map.NewObjectDefID();
	}

	public void AddItem(string protoUnit, int count, float clusterDistance)
	{
		m_Items.Add(new KeyValuePair<string, int>(protoUnit, count));
	}

	public void AddToClass(Class c) { m_Classes.Add(c); }
	public void AddConstraint(Constraint c) { mConstraints.Add(c); }
	public void SetMinDistance(float meters) { mMinDistance = meters; }
	public void SetMaxDistance(float meters) { mMaxDistance = meters; }

	public void PlaceAtLoc(int playerID, float xFraction, float zFraction, int count)
	{
		PlaceAtMeters(playerID, m_Map.XFractionToMeters(xFraction), m_Map.ZFractionToMeters(zFraction), count);
	}

	/// <summary>Places at the area's centre.</summary>
	public void PlaceInArea(int playerID, Area area, int count)
	{
		PlaceAtMeters(playerID, area.mCenterX, area.mCenterZ, count);
	}

	/// <summary>The last unit of this def placed for the player, or -1.</summary>
	public int GetUnitPlacedOfPlayer(int playerID)
	{
		PlacedUnit last = m_Map.Units.LastOrDefault(u => u.ObjectDefID == mID && u.PlayerID == playerID);
		return last == null ? -1 : last.ID;
	}

	private void PlaceAtMeters(int playerID, float x, float z, int count)
	{
		for (int i = 0; i < count; i++)
			foreach (KeyValuePair<string, int> item in m_Items)
				for (int n = 0; n < item.Value; n++)
					m_Map.Place(mID, mName, item.Key, playerID, x, z, 0.0f, m_Classes);
	}
}

public class Class
{
	public readonly string mName;
	public Class(string name) { mName = name; }
}

public class Area
{
	public readonly string mName;
	public readonly float mCenterX;
	public readonly float mCenterZ;
	public readonly float mRadius;

	public Area(string name, float centerX, float centerZ, float radius)
	{
		mName = name;
		mCenterX = centerX;
		mCenterZ = centerZ;
		mRadius = radius;
	}
}

public class Constraint
{
	public readonly string mName;
	public Constraint(string name) { mName = name; }
}

public class EdgeDistanceConstraint : Constraint
{
	public readonly Area mArea;
	public readonly float mDistance;
	public EdgeDistanceConstraint(string name, Area area, float distance) : base(name) { mArea = area; mDistance = distance; }
}

public class ClassDistanceConstraint : Constraint
{
	public readonly Class mClass;
	public readonly float mDistance;
	public ClassDistanceConstraint(string name, Class c, float distance) : base(name) { mClass = c; mDistance = distance; }
}

public enum ModifyProtoUnitFields { Speed, HandBonusVsAbstractSiege }

// Only used as field types by the script.
public class TerrainData { }
public class AnimalCollective { }
public enum TerrainPickerRegionType { }

/// <summary>An object that the scenario holds for the script to place.</summary>
public class ExternalObject
{
	public readonly string mProtoUnit;
	public readonly int mPlayerID;
	public readonly float mX;
	public readonly float mZ;

	public ExternalObject(string protoUnit, int playerID, float x, float z)
	{
		mProtoUnit = protoUnit;
		mPlayerID = playerID;
		mX = x;
		mZ = z;
	}
}

// Records of what the script generated, read by the host and the tests.
public class PlacedUnit
{
	public readonly int ID, ObjectDefID, PlayerID;
	public readonly string Name, ProtoUnit;
	public readonly float X, Z, Rotation;
	public readonly List<string> Classes;

	public PlacedUnit(int id, int objectDefID, string name, string protoUnit, int playerID, float x, float z, float rotation, List<string> classes)
	{
		ID = id; ObjectDefID = objectDefID; Name = name; ProtoUnit = protoUnit; PlayerID = playerID;
		X = x; Z = z; Rotation = rotation; Classes = classes;
	}

	public override string ToString()
	{
		return string.Format(System.Globalization.CultureInfo.InvariantCulture, "unit {0} {1} ({2}) player {3} at {4:0.###},{5:0.###} rotation {6} classes [{7}]", ID, ProtoUnit, Name, PlayerID, X, Z, Rotation, string.Join(", ", Classes));
	}
}

public class Army
{
	public readonly int ID, PlayerID;
	public readonly string Name;
	public readonly List<int> UnitIDs = new List<int>();

	public Army(int id, int playerID, string name) { ID = id; PlayerID = playerID; Name = name; }

	public override string ToString()
	{
		return "army " + ID + " " + Name + " player " + PlayerID + " units [" + string.Join(", ", UnitIDs) + "]";
	}
}

public class Trigger
{
	public readonly int ID;
	public readonly string Name;
	public readonly bool RunImmediately, Loop;
	public bool Active;
	public int Priority;
	public readonly List<string> Conditions = new List<string>();
	public readonly List<string> Effects = new List<string>();

	public Trigger(int id, string name, bool active, bool runImmediately, bool loop)
	{
		ID = id; Name = name; Active = active; RunImmediately = runImmediately; Loop = loop;
	}

	public override string ToString()
	{
		return "trigger " + ID + " " + Name + " active=" + Active + " runImmediately=" + RunImmediately + " loop=" + Loop + " priority=" + Priority
			+ Environment.NewLine + "  if " + (Conditions.Count == 0 ? "-" : string.Join(" and ", Conditions))
			+ Environment.NewLine + "  do " + string.Join("; ", Effects);
	}
}
