using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xunit;

/// <summary>Jobs 1 to 6: what Main() generates, started as the engine starts it.</summary>
public class MapGenerationTests
{
	/// <summary>
	/// The quotes are part of each entry. At 824, splitting an ArmyDeploy on ", " keeps "164,190"
	/// whole, because its comma has no space, and leaves it at index 3.
	/// </summary>
	private static readonly string[] Lanes = { "\"164,190\"", "\"188,132\"", "\"188,64\"" };

	[Fact]
	public void Main_WithScenario_GeneratesInOrderAndEndsDone()
	{
		RMScript map = MapHost.Generate();

		Assert.Equal("Done.", map.StatusText);
		Assert.Equal(1.0f, map.Progress);
		Assert.True(map.SkipBeautify);
		// External objects come first, then the GT trigger, then the waves.
		Assert.Equal(new[] { "Test_Obj_Gate", "Test_Obj_Well" }, map.Units.Take(2).Select(u => u.ProtoUnit));
		Assert.Equal("UtilsGT_PlayerTier_1001", map.Triggers[0].Name);
		// 10 siege tower armies, 13 attackForce armies and 19 repeating ones (7 + 6 + 6).
		Assert.Equal(10 + 13 + 19, map.Armies.Count);
	}

	[Fact]
	public void Main_WithEmptyScenarioFile_FailsAndGeneratesNothing()
	{
		RMScript map = new RMScript();
		map.SetVariable("scenarioFile", "");
		// An empty scenarioFile must end with the failure text at progress 1 and nothing placed.
		map.Main();

		Assert.Equal("Failed to load. Invalid scenarioFile.", map.StatusText);
		Assert.Equal(1.0f, map.Progress);
		Assert.Empty(map.Units);
		Assert.Empty(map.Armies);
		Assert.Empty(map.Triggers);
	}

	[Fact]
	public void ExternalObjects_ArePlacedForTheirPlayerAsQuestTargets()
	{
		RMScript map = MapHost.Generate();

		PlacedUnit gate = map.Units.Single(u => u.ProtoUnit == "Test_Obj_Gate");
		Assert.Equal(4, gate.PlayerID);
		// The gate is compared to three places because placing converts meters to a fraction of
		// the map size and back.
		Assert.Equal(124f, gate.X, 3);
		Assert.Equal(19f, gate.Z, 3);
		PlacedUnit well = map.Units.Single(u => u.ProtoUnit == "Test_Obj_Well");
		Assert.Equal(1, well.PlayerID);
		Assert.Equal(new[] { "questTargets" }, gate.Classes);
		Assert.Equal(new[] { "questTargets" }, well.Classes);
		// The names differ because the object index advances after each external object.
		Assert.NotEqual(gate.Name, well.Name);
	}

	/// <summary>
	/// The expected tiers imply 5 levels per tier: 15 is held at 20 and gives 0, 33 gives 13 / 5 =
	/// 2, and 45 is held at 40 and gives 20 / 5 = 4.
	/// </summary>
	[Theory]
	[InlineData("15", 0)]
	[InlineData("33", 2)]
	[InlineData("45", 4)]
	public void PartyLevel_IsHeldBetween20And40AndWrittenAsTierAtGameStart(string level, int tier)
	{
		Trigger gt = MapHost.Generate(playerLevel: level).Triggers[0];

		Assert.Equal(new[] { "Always()" }, gt.Conditions);
		Assert.Equal(new[] { "QuestVarSet(\"GT_PlayerTier\", " + tier + ")" }, gt.Effects);
	}

	[Fact]
	public void SecondBarracks_IsPlayer1sCivFactoryAt92By78()
	{
		RMScript map = MapHost.Generate();

		PlacedUnit barracks = map.Units.Single(u => u.Name == "secondBarracks");
		Assert.Equal(1, barracks.PlayerID);
		// Index 6 of m_CivFactory_INF01, so player 1 is expected to be civ 6.
		Assert.Equal("Civ6_Bld_Barracks", barracks.ProtoUnit);
		Assert.Equal(92f, barracks.X, 3);
		Assert.Equal(78f, barracks.Z, 3);
	}

	[Fact]
	public void SiegeTowers_DeployOnScheduleMovePassivelyAndConvertToPlayer4()
	{
		RMScript map = MapHost.Generate();

		Army first = map.Armies.Single(a => a.Name == "siegeTower00");
		Trigger deployNow = MapHost.Trigger(map, "siegeTower00Deploy");
		Assert.True(deployNow.RunImmediately);
		Assert.Empty(deployNow.Conditions);
		Assert.Equal(new[] { "Timer(30)" }, MapHost.Trigger(map, "siegeTower00Move").Conditions);

		// siegeTower00 deploys at once and moves at 30 seconds. Each of these nine deploys and
		// moves together at its time.
		string[] names = { "siegeTower01", "siegeTower02", "siegeTower1", "siegeTower2", "siegeTower3", "siegeTower4", "siegeTower5", "siegeTower6", "siegeTower7" };
		int[] times = { 120, 200, 300, 540, 720, 840, 960, 1080, 1110 };
		for (int i = 0; i < names.Length; i++)
			Assert.Equal(new[] { "Timer(" + times[i] + ")" }, MapHost.Trigger(map, names[i] + "DeployAndMove").Conditions);

		// This gives "00", "01", "02" and "1" to "7", the suffixes of all ten siege armies.
		string[] suffixes = new[] { "00" }.Concat(names.Select(n => n.Substring("siegeTower".Length))).ToArray();
		foreach (string suffix in suffixes)
		{
			Army army = map.Armies.Single(a => a.Name == "siegeTower" + suffix);
			Assert.Equal(7, army.PlayerID);
			Trigger repeat = MapHost.Trigger(map, army.Name + "RepeatMove");
			Assert.True(repeat.Loop);
			Assert.Equal(new[] { "Timer(10)" }, repeat.Conditions);
			Assert.Contains(map.Triggers, t => t.Effects.Contains("ArmySetStance(7, " + army.ID + ", \"Passive\")"));
			Trigger convert = MapHost.Trigger(map, "convertSiege" + suffix);
			Assert.False(convert.Loop);
			// 124,19 is where the gate of player 4 stands, so a tower that reaches it converts to
			// the gate's owner.
			Assert.Equal(new[] { "ArmyDistanceToPoint(7, " + army.ID + ", \"124,19\", \"<=\", 10)" }, convert.Conditions);
			Assert.Equal(new[] { "ArmyConvert(7, " + army.ID + ", 4)" }, convert.Effects);
		}
	}

	[Theory]
	[InlineData(true, 2)]
	[InlineData(false, 1)]
	public void SiegeTowerFlares_GoToPlayer1AndToPlayer3OnlyWhenHuman(bool player3Human, int flares)
	{
		Trigger ping = MapHost.Trigger(MapHost.Generate(player3Human), "pingWave2");

		Assert.Equal(new[] { "Timer(540)" }, ping.Conditions);
		Assert.Equal(flares, ping.Effects.Count);
		Assert.StartsWith("FlareMinimap(1, ", ping.Effects[0]);
		Assert.Equal(player3Human, ping.Effects.Any(e => e.StartsWith("FlareMinimap(3, ")));
	}

	[Fact]
	public void EnemyForces_DeployFromALaneAggressivelyAndAttackMoveTo82By95()
	{
		RMScript map = MapHost.Generate();

		List<Army> forces = map.Armies.Where(a => a.PlayerID == 5).ToList();
		Assert.Equal(13, forces.Count(a => a.Name.StartsWith("attackForce")));
		// Only a digit after the prefix is counted here, so the B and C forces are not counted
		// twice.
		Assert.Equal(7, forces.Count(a => a.Name.StartsWith("repeatingAttackForce") && char.IsDigit(a.Name["repeatingAttackForce".Length])));
		Assert.Equal(6, forces.Count(a => a.Name.StartsWith("repeatingAttackForceB")));
		Assert.Equal(6, forces.Count(a => a.Name.StartsWith("repeatingAttackForceC")));
		foreach (Army force in forces)
		{
			Trigger deploy = MapHost.Trigger(map, force.Name + "DeployAndMove");
			// Each force's deploy trigger has exactly one condition, a timer. Its seconds are
			// taken out of the text and must be under 1200.
			Assert.True(float.Parse(deploy.Conditions.Single().Replace("Timer(", "").TrimEnd(')'), CultureInfo.InvariantCulture) < 1200);
			Assert.All(deploy.Effects.Where(e => e.StartsWith("ArmyDeploy(")), e => Assert.Contains(e.Split(", ")[3], Lanes));
			Assert.Contains("ArmySetStance(5, " + force.ID + ", \"Agressive\")", deploy.Effects);
			Assert.Contains("ArmyMove(5, " + force.ID + ", \"82,95\", \"True\")", deploy.Effects);
			Assert.Equal(new[] { "Timer(60)" }, MapHost.Trigger(map, force.Name + "RepeatMove").Conditions);
		}
	}

	[Fact]
	public void GameStart_SlowsPlayer7sTowersBoostsPlayer2sSpearmenAndSharesLineOfSight()
	{
		RMScript map = MapHost.Generate();

		Trigger bulk = MapHost.Trigger(map, "BulkModifyProtoUnit");
		Assert.Equal(new[] { "Always()" }, bulk.Conditions);
		Assert.Equal(new[] { "ModifyProtounit(7, \"Ba_Sie_SiegeTower\", Speed, -1.5)", "ModifyProtounit(2, \"Ba_Inf_Spearman\", HandBonusVsAbstractSiege, 2)" }, bulk.Effects);
		Trigger los = MapHost.Trigger(map, "FixCoOpLOS");
		Assert.True(los.Active && los.RunImmediately);
		// Line of sight is shared both ways, player 1 with 3 and player 3 with 1.
		Assert.Equal(new[] { "PlayerLOSChange(1, \"True\", 3)", "PlayerLOSChange(3, \"True\", 1)" }, los.Effects);
	}
}
