using System;
using System.IO;
using System.Linq;

/// <summary>
/// Starts the script as the engine does, on a stand-in scenario that the tests write themselves.
/// Each call makes a new RMScript, so no state is shared between tests.
/// </summary>
internal static class MapHost
{
	private const string Scenario =
		"size 200 200\n" +
		"player 1 6 human\n" +
		"player 3 2 {0}\n" +
		"player 4 1 ai\n" +
		"player 5 0 ai\n" +
		"player 7 0 ai\n" +
		"area Player1 92 78 20\n" +
		"area Camp 50 60 15\n" +
		"object Test_Obj_Gate 4 124 19\n" +
		"object Test_Obj_Well 1 30 40\n";

	public static RMScript Generate(bool player3Human = true, string playerLevel = null)
	{
		return Run(player3Human, script =>
		{
			if (playerLevel != null)
				script.SetVariable("playerLevel", playerLevel);
			script.Main();
		});
	}

	/// <summary>A script with the scenario loaded and nothing generated, for the camp helpers.</summary>
	public static RMScript Load()
	{
		return Run(true, script => script.InitializeFromScenario(script.VariableGet("scenarioFile", "")));
	}

	public static Trigger Trigger(RandomMap map, string name)
	{
		return map.Triggers.Single(t => t.Name == name);
	}

	private static RMScript Run(bool player3Human, Action<RMScript> start)
	{
		string path = Path.GetTempFileName();
		try
		{
			File.WriteAllText(path, string.Format(Scenario, player3Human ? "human" : "ai"));
			RMScript script = new RMScript();
			script.SetVariable("scenarioFile", path);
			script.SeedRandom(11);
			start(script);
			return script;
		}
		finally
		{
			File.Delete(path);
		}
	}
}
