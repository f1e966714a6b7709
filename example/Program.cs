// The example host: does what the engine does to start a map script, on the engine stand-in in
// stubs/, and prints what the script generated.
// Usage: dotnet run --project example -- scenarioFile=PATH [playerLevel=N] [seed=N]
using System;
using System.Globalization;

public static class Program
{
	public static void Main(string[] args)
	{
		RMScript script = new RMScript();
		foreach (string arg in args)
		{
			int eq = arg.IndexOf('=');
			if (eq < 0)
			{
				Console.Error.WriteLine("Arguments are name=value map variables, not: " + arg);
				Environment.Exit(2);
			}
			if (arg.Substring(0, eq) == "seed")
				script.SeedRandom(int.Parse(arg.Substring(eq + 1), CultureInfo.InvariantCulture));
			else
				script.SetVariable(arg.Substring(0, eq), arg.Substring(eq + 1));
		}

		script.Main();

		foreach (PlacedUnit unit in script.Units)
			Console.WriteLine(unit);
		foreach (Army army in script.Armies)
			Console.WriteLine(army);
		foreach (Trigger trigger in script.Triggers)
			Console.WriteLine(trigger);
		Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "status: {0} ({1})", script.StatusText, script.Progress));
	}
}
