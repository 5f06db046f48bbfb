// Stand-in for the game engine that loads the map script. It does not play a match: it records
// what the script asks for (objects placed, triggers with their conditions and effects, the other
// calls) so that the host (Program.cs) and the tests can read it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

public class Class
{
	public readonly string Name;
	public Class(string name) { Name = name; }
}

public class Vector<T>
{
	public T X;
	public T Z;
}

public class TerrainData { }
public class AnimalCollective { }
public class TerrainPickerRegionType { }

public class PlacedObject
{
	public int Id, Player;
	public string Proto, Group;
	public float X, Z, AngleDegrees;
}

public class Trigger
{
	public string Name;
	public bool Active, RunImmediately;
	public List<string> Conditions = new List<string>(), Effects = new List<string>();
}

public class ObjectDef
{
	private readonly List<(string Proto, int Count)> m_Items = new List<(string, int)>();
	private float m_Angle;
	private Class m_Class;

	public ObjectDef(string name) { }
	public void AddItem(string proto, int count = 1) => m_Items.Add((proto, count));
	public void SetSpecificPlacementAngle(float radians) => m_Angle = radians;
	public void AddToClass(Class group) => m_Class = group;

	// Places the items `count` times at the location (fractions of the map) and returns the first
	// new object's id.
	public int PlaceAtLoc(int player, float x, float z, int count)
	{
		RandomMap map = RandomMap.Current;
		int first = map.Objects.Count + 1;
		for (int i = 0; i < count; i++)
			foreach (var (proto, n) in m_Items)
				for (int j = 0; j < n; j++)
					map.Objects.Add(new PlacedObject
					{
						Id = map.Objects.Count + 1, Player = player, Group = m_Class?.Name,
						Proto = map.Replacements.GetValueOrDefault(proto, proto),
						X = x * RandomMap.MapSizeMeters, Z = z * RandomMap.MapSizeMeters,
						AngleDegrees = m_Angle * 180f / MathF.PI,
					});
		return first;
	}
}

public abstract class RandomMap
{
	public const float MapSizeMeters = 400f;
	[ThreadStatic] public static RandomMap Current;

	// Set by the host: the scenario's variables, the human players, every player's civ, the seed.
	public Dictionary<string, object> Variables = new Dictionary<string, object>();
	public HashSet<int> Humans = new HashSet<int> { 1 };
	public int Civ;
	public Random Random = new Random(1);

	// What the script asked for.
	public readonly List<PlacedObject> Objects = new List<PlacedObject>();
	public readonly List<Trigger> Triggers = new List<Trigger>();
	public readonly List<string> Log = new List<string>();
	public readonly Dictionary<string, string> Replacements = new Dictionary<string, string>();

	protected RandomMap() { Current = this; }

	public abstract void Main();

	private static string Call(string name, params object[] args) =>
		name + "(" + string.Join(", ", args.Select(a => a is float f ? f.ToString("0.##", CultureInfo.InvariantCulture) : a ?? "null")) + ")";
	private void Condition(string name, params object[] args) => Triggers[^1].Conditions.Add(Call(name, args));
	private void Effect(string name, params object[] args) => Triggers[^1].Effects.Add(Call(name, args));

	public void SetStatusText(string text, float progress) => Log.Add(Call("SetStatusText", text, progress));
	public void InitializeFromScenario(string name) => Log.Add(Call("InitializeFromScenario", name));
	public void AddObjectReplacement(string from, string to) { Replacements[from] = to; Log.Add(Call("AddObjectReplacement", from, to)); }
	public T VariableGet<T>(string name, T fallback) => Variables.TryGetValue(name, out object value) ? (T)value : fallback;
	public bool IsPlayerHuman(int player) => Humans.Contains(player);
	public int GetPlayerCiv(int player) => Civ;
	public float XMetersToFraction(float meters) => meters / MapSizeMeters;
	public float ZMetersToFraction(float meters) => meters / MapSizeMeters;
	public float XFractionToMeters(float fraction) => fraction * MapSizeMeters;
	public float ZFractionToMeters(float fraction) => fraction * MapSizeMeters;
	public float DegreesToRadians(float degrees) => degrees * MathF.PI / 180f;
	public int RandInt(int min, int max) => Random.Next(min, max + 1);
	public float RandFloat(float min, float max) => min + (float)Random.NextDouble() * (max - min);
	public string GetTriggerLocationString(float xMeters, float zMeters) => FormattableString.Invariant($"{xMeters:0.##},{zMeters:0.##}");

	public void CreateTrigger(string name, bool active = true, bool runImmediately = false) =>
		Triggers.Add(new Trigger { Name = name, Active = active, RunImmediately = runImmediately });

	public void TriggerCondition_Timer(float seconds) => Condition("Timer", seconds);
	public void TriggerCondition_TimerLoop(float seconds) => Condition("TimerLoop", seconds);
	public void TriggerCondition_QuestVarCheck(string name, string op, int value) => Condition("QuestVarCheck", name, op, value);
	public void TriggerCondition_PlayerUnitCountCoop(int player, int otherPlayer, string proto, string op, int count) => Condition("PlayerUnitCountCoop", player, otherPlayer, proto, op, count);
	public void TriggerCondition_TeamUnitsInArea(int team, string unitType, string loc, int radius, float seconds) => Condition("TeamUnitsInArea", team, unitType, loc, radius, seconds);
	public void TriggerCondition_ObjectOwner(int id, int player) => Condition("ObjectOwner", id, player);

	public void TriggerEffect_ShowProtip(string tip) => Effect("ShowProtip", tip);
	public void TriggerEffect_QuestVarSet(string name, int value) => Effect("QuestVarSet", name, value);
	public void TriggerEffect_QuestVarAdd(string name, int value) => Effect("QuestVarAdd", name, value);
	public void TriggerEffect_FlareMinimap(int player, float seconds, string loc, string sound) => Effect("FlareMinimap", player, seconds, loc, sound);
	public void TriggerEffect_ShowCounter(string questVar, string loc) => Effect("ShowCounter", questVar, loc);
	public void TriggerEffect_TeamWins(int team) => Effect("TeamWins", team);
	public void TriggerEffect_ConvertObject(int id, int player) => Effect("ConvertObject", id, player);
	public void TriggerEffect_GrantGold(int player, int amount, string popupText) => Effect("GrantGold", player, amount, popupText);
	public void TriggerEffect_SetPopCap(int player, int cap) => Effect("SetPopCap", player, cap);
	public void TriggerEffect_SetTechStatus(int player, int tech, int status) => Effect("SetTechStatus", player, tech, status);
	public void TriggerEffect_SetAIFunction(int player, int type, bool isFlipMode) => Effect("SetAIFunction", player, type, isFlipMode);
	public void TriggerEffect_AddObjective(int player, int id, string text) => Effect("AddObjective", player, id, text);
	public void TriggerEffect_CompleteObjective(int player, int id) => Effect("CompleteObjective", player, id);
	public void TriggerEffect_SpawnGroup(string group, int player, string proto, int count, string loc) => Effect("SpawnGroup", group, player, proto, count, loc);
	public void TriggerEffect_GroupAttack(string group, string loc) => Effect("GroupAttack", group, loc);
	public void TriggerEffect_GroupGuard(string group, string loc, float radius) => Effect("GroupGuard", group, loc, radius);
	public void TriggerEffect_UseHeroAbility(int player, string hero, int ability) => Effect("UseHeroAbility", player, hero, ability);
}
