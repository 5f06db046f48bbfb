public partial class RMScript
{
	// A camp of `count` units of `unit` for `player` at loc (x, z as fractions) that turns on when
	// questVar is 0: the units appear and guard targetLoc, or the camp itself when it is null,
	// within guardRadius, and questVar goes to 1 so that the camp turns on once. An empty building
	// places no building.
	public void UtilsCA_MakeCampAtLoc(int player, string building, string unit, int buildingAngle, float guardRadius, string loc, string targetLoc, float x, float z, string questVar, int count)
	{
		if (building != "")
		{
			ObjectDef camp = new ObjectDef("Camp " + m_CurrentCampIndex);
			camp.AddItem(building);
			camp.SetSpecificPlacementAngle(DegreesToRadians(buildingAngle));
			camp.PlaceAtLoc(player, x, z, 1);
		}
		CreateTrigger("Camp" + m_CurrentCampIndex++);
		TriggerCondition_QuestVarCheck(questVar, "==", 0);
		string group = UtilsNC_SpawnGroup(player, unit, count, loc);
		TriggerEffect_GroupGuard(group, targetLoc ?? loc, guardRadius);
		TriggerEffect_QuestVarSet(questVar, 1);
	}
}
