// Stand-in for the game, the host that loads the map script: it sets the scenario's variables, the
// human players, their civ and the seed from the words it is given, creates RMScript, calls Main()
// and prints what the script placed and the triggers it made.
using System;
using System.Linq;

public static class Program
{
	public static int Main(string[] args)
	{
		RMScript script = new RMScript();
		foreach (string word in args)
		{
			string[] pair = word.Split('=', 2);
			try
			{
				switch (pair[0])
				{
					case "isFlipMode":
					case "isRepeatable": script.Variables[pair[0]] = bool.Parse(pair[1]); break;
					case "humans": script.Humans = pair[1].Split(',').Select(int.Parse).ToHashSet(); break;
					case "civ": script.Civ = int.Parse(pair[1]); break;
					case "seed": script.Random = new Random(int.Parse(pair[1])); break;
					default: throw new FormatException("unknown word");
				}
			}
			catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
			{
				Console.Error.WriteLine($"bad word '{word}': {e.Message}");
				Console.Error.WriteLine("words: isFlipMode=true|false isRepeatable=true|false humans=1,3 civ=0..7 seed=N");
				return 2;
			}
		}
		script.Main();
		script.Log.ForEach(Console.WriteLine);
		foreach (PlacedObject o in script.Objects)
		{
			Console.WriteLine($"object {o.Id}: player {o.Player} {o.Proto} at {script.GetTriggerLocationString(o.X, o.Z)} angle {o.AngleDegrees:0.#}" + (o.Group == null ? "" : $" class '{o.Group}'"));
		}
		foreach (Trigger t in script.Triggers)
		{
			Console.WriteLine($"trigger {t.Name}" + (t.Active ? "" : " (inactive)") + (t.RunImmediately ? " (runs immediately)" : ""));
			t.Conditions.ForEach(c => Console.WriteLine("  if " + c));
			t.Effects.ForEach(e => Console.WriteLine("  do " + e));
		}
		return 0;
	}
}
