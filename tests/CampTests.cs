/*
 * The script's non-public camp helpers are called through reflection, with their arguments in the
 * order the helpers take them. The tests then check the armies, units and triggers recorded on the
 * map. Camp finds an instance method by name and casts what it returns to int. CampInArea fixes
 * player 5, unit Test_Inf_Raider, a 20 second interval and the class "spawners", so each test
 * varies only the factory, start delay, target, area, grouping, quest variable and maintained
 * count. Every test loads a fresh map, so the first camp's names are expected to carry index 1001.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xunit;

/// <summary>Jobs 7 and 8: the camp helpers, called as the script's own code calls them.</summary>
public class CampTests
{
	/// <summary>
	/// GetMethod by name alone finds the helper only while it has no overload, and the result must
	/// box an int or the cast throws.
	/// </summary>
	private static int Camp(RMScript map, string helper, params object[] args)
	{
		return (int)typeof(RMScript).GetMethod(helper, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(map, args);
	}

	/// <summary>
	/// The last argument, -1, makes the helper create its own DEPLOY army. The CampAtLoc tests pass
	/// an existing army ID there instead.
	/// </summary>
	private static int CampInArea(RMScript map, string factory, float startDelay, string target, Area area, string grouping, string questVar, int maintainCount)
	{
		return Camp(map, "Core_MakeCampInArea", 5, factory, "Test_Inf_Raider", startDelay, 20f, target, true, new Class("spawners"), area, 5f, 8f, grouping, 3f, 4f, true, questVar, maintainCount, -1);
	}

	/// <summary>
	/// Two cases are covered: a null area with a real factory, and an empty factory with a real
	/// area. Both must return -1 and record nothing. The valid call after them must still be named
	/// with 1001, so a failed call leaves the index unchanged.
	/// </summary>
	[Theory]
	[InlineData(true, "Test_Bld_Camp")]
	[InlineData(false, "")]
	public void CampInArea_WithoutAreaOrFactory_GivesMinusOneAndKeepsTheIndex(bool noArea, string factory)
	{
		RMScript map = MapHost.Load();
		Area area = noArea ? null : map.GetArea("Camp");

		Assert.Equal(-1, CampInArea(map, factory, 0f, null, area, null, null, 0));
		Assert.Empty(map.Armies);
		Assert.Empty(map.Triggers);
		Assert.Empty(map.Units);

		CampInArea(map, "Test_Bld_Camp", 0f, null, map.GetArea("Camp"), null, null, 0);
		Assert.Equal("UtilsCA_CAMPA_1001_ARMY_DEPLOY", map.Armies[0].Name);
	}

	[Fact]
	public void CampInArea_SpawnsAtTheFactoryAfterItsDelayAndForcesTheArmyOnItsLoop()
	{
		RMScript map = MapHost.Load();

		// The area centre is 50,60. The tents are expected at 53,64, which is that centre plus the
		// 3f and 4f passed by CampInArea.
		int spawner = CampInArea(map, "Test_Bld_Camp", 90f, "82,95", map.GetArea("Camp"), "Test_Grp_Tents", "CAMP_OFF", 6);

		int deploy = map.Armies.Single(a => a.Name == "UtilsCA_CAMPA_1001_ARMY_DEPLOY").ID;
		Army spawnArmy = map.Armies.Single(a => a.Name == "UtilsCA_CAMPA_1001_ARMY_SPAWN");
		PlacedUnit factory = map.Units.Single(u => u.Name == "UtilsCA_CAMPA_1001_FACTORY");
		Assert.Equal(new[] { factory.ID }, spawnArmy.UnitIDs);
		Assert.Equal(new[] { "spawners" }, factory.Classes);
		PlacedUnit tents = map.Units.Single(u => u.Name == "UtilsCA_CAMPA_1001_GROUPING_1001");
		Assert.Equal(new[] { "player Grouping" }, tents.Classes);
		Assert.Equal(new[] { 53f, 64f }, new[] { tents.X, tents.Z });

		Trigger spawn = MapHost.Trigger(map, "UtilsCA_CAMPA_1001_TRIGGER_SPAWN");
		Trigger move = MapHost.Trigger(map, "UtilsCA_CAMPA_1001_TRIGGER_MOVE");
		Trigger loop = MapHost.Trigger(map, "UtilsCA_CAMPA_1001_TRIGGER_LOOP");
		// The helper returns the ID of the spawn trigger. With a 90 second delay, that trigger
		// starts inactive and the START trigger fires it at Timer(90).
		Assert.Equal(spawn.ID, spawner);
		Assert.True(spawn.Loop);
		Assert.False(spawn.Active);
		// Conditions are expected in this order: interval timer, factory's spawn army within 10 of
		// the area centre, unit cap from maintainCount 6, quest variable off, population under
		// 180, ATTACK_COMPLETE still 0.
		Assert.Equal(new[]
		{
			"Timer(20)",
			"ArmyDistanceToPoint(5, " + spawnArmy.ID + ", \"50,60\", \"<\", 10)",
			"PlayerUnitCount(5, \"Test_Inf_Raider\", \"<\", 6)",
			"QuestVarCheck(\"CAMP_OFF\", \"==\", 0)",
			"PlayerPopulation(5, \"<\", 180)",
			"QuestVarCheck(\"ATTACK_COMPLETE\", \"==\", 0)",
		}, spawn.Conditions);
		Assert.Equal(new[] { "ArmyDeploy(5, " + deploy + ", \"Test_Inf_Raider\", \"50,60\", 1, \"true\")", "FireEvent(" + move.ID + ")" }, spawn.Effects);

		Trigger start = MapHost.Trigger(map, "UtilsCA_CAMPA_1001_TRIGGER_START");
		Assert.Equal(new[] { "Timer(90)" }, start.Conditions);
		Assert.Equal(new[] { "FireEvent(" + spawner + ")" }, start.Effects);

		Assert.True(loop.Loop);
		Assert.Equal(new[] { "Timer(19)" }, loop.Conditions);
		Assert.Equal(new[] { "ArmyMove(5, " + deploy + ", \"82,95\", \"true\", " + loop.ID + ")" }, move.Effects);
	}

	[Fact]
	public void CampInArea_WithNoDelayTargetOrLimits_SpawnsFromTheStartWithTheFixedConditionsOnly()
	{
		RMScript map = MapHost.Load();

		// No delay, target, quest variable or count means no START, MOVE or LOOP trigger. The
		// spawn trigger is then the only one, starts active and has only its deploy effect.
		int spawner = CampInArea(map, "Test_Bld_Camp", 0f, null, map.GetArea("Camp"), null, null, 0);

		Trigger spawn = map.Triggers.Single();
		Assert.Equal(spawn.ID, spawner);
		Assert.True(spawn.Active);
		int spawnArmy = map.Armies.Single(a => a.Name == "UtilsCA_CAMPA_1001_ARMY_SPAWN").ID;
		Assert.Equal(new[] { "Timer(20)", "ArmyDistanceToPoint(5, " + spawnArmy + ", \"50,60\", \"<\", 10)", "PlayerPopulation(5, \"<\", 180)", "QuestVarCheck(\"ATTACK_COMPLETE\", \"==\", 0)" }, spawn.Conditions);
		Assert.Single(spawn.Effects);
	}

	[Fact]
	public void CampAtLoc_WithoutFactory_DeploysAtTheConvertedPointIntoTheGivenArmy()
	{
		RMScript map = MapHost.Load();
		int shared = map.CreateArmy(5, "shared");

		// With no factory, no unit or spawn army is made, and units deploy into the shared army.
		// The deploy point 0.5,0.25 is expected at 100,50, which implies a map 200 meters a side.
		int spawner = Camp(map, "Core_MakeCampAtLoc", 5, null, "Test_Inf_Raider", 0f, 5f, null, false, new Class("spawners"), 0.5f, 0.25f, null, 0f, 0f, false, null, 3, null, 0f, 0f, 0f, shared);

		Assert.Single(map.Armies);
		Assert.Empty(map.Units);
		Trigger spawn = MapHost.Trigger(map, "UtilsCA_CAMPL_1001_TRIGGER_SPAWN");
		Assert.Equal(spawn.ID, spawner);
		Assert.Equal(4, spawn.Priority);
		Assert.Equal(new[] { "Timer(5)", "PlayerUnitCount(5, \"Test_Inf_Raider\", \"<\", 3)", "PlayerPopulation(5, \"<\", 180)", "QuestVarCheck(\"ATTACK_COMPLETE\", \"==\", 0)" }, spawn.Conditions);
		Assert.Equal(new[] { "ArmyDeploy(5, " + shared + ", \"Test_Inf_Raider\", \"100,50\", 1, \"true\")" }, spawn.Effects);
	}

	[Fact]
	public void CampAtLoc_WithFactory_PlacesItAtTheFractionPointAndForcesTheArmyOnItsLoop()
	{
		RMScript map = MapHost.Load();
		List<Constraint> constraints = new List<Constraint> { new Constraint("keep off") };

		Camp(map, "Core_MakeCampAtLoc", 5, "Test_Bld_Camp", "Test_Inf_Raider", 0f, 30f, "82,95", true, new Class("spawners"), 0.25f, 0.5f, null, 0f, 0f, false, null, 0, constraints, 0f, 10f, 12f, -1);

		PlacedUnit factory = map.Units.Single(u => u.Name == "UtilsCA_CAMPL_1001_FACTORY");
		// The fraction point 0.25,0.5 lands at 50,100 on the same 200 meter map. That same point
		// is used for the spawn army's distance condition.
		Assert.Equal(new[] { 50f, 100f }, new[] { factory.X, factory.Z });
		Army spawnArmy = map.Armies.Single(a => a.Name == "UtilsCA_CAMPL_1001_ARMY_SPAWN");
		Assert.Equal(new[] { factory.ID }, spawnArmy.UnitIDs);
		int deploy = map.Armies.Single(a => a.Name == "UtilsCA_CAMPL_1001_ARMY_DEPLOY").ID;
		Trigger spawn = MapHost.Trigger(map, "UtilsCA_CAMPL_1001_TRIGGER_SPAWN");
		Assert.Equal(0, spawn.Priority);
		Assert.Contains("ArmyDistanceToPoint(5, " + spawnArmy.ID + ", \"50,100\", \"<\", 10)", spawn.Conditions);
		Trigger loop = MapHost.Trigger(map, "UtilsCA_CAMPL_1001_TRIGGER_LOOP");
		Assert.Equal(new[] { "Timer(12)" }, loop.Conditions);
		Assert.Equal(new[] { "ArmyMove(5, " + deploy + ", \"82,95\", \"true\", " + loop.ID + ")" }, MapHost.Trigger(map, "UtilsCA_CAMPL_1001_TRIGGER_MOVE").Effects);
	}
}
