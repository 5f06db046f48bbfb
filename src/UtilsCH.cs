using System.Collections.Generic;

public partial class RMScript
{
	public void UtilsCH_PlaceStartingDefendersAtNodes(List<Vector<int>> locsMeters, int count)
	{
		// player 2 defends its nodes with units of its side, the good side in flip mode
		foreach (Vector<int> loc in locsMeters)
		{
			ObjectDef defenders = new ObjectDef("Node Defenders");
			defenders.AddItem(UtilsNC_SideUnit(m_IsFlipMode == false));
			defenders.PlaceAtLoc(2, XMetersToFraction(loc.X), ZMetersToFraction(loc.Z), count);
		}
	}

	public void UtilsCH_SetUpEnemyHeroAbilityTriggers()
	{
		// player 2's hero uses each ability as soon as its cooldown allows
		float[] cooldowns = new float[3] { 20f, 40f, 60f };
		for (int ability = 0; ability < cooldowns.Length; ability++)
		{
			CreateTrigger("CH" + m_CurrentCHTriggerIndex++ + "_HeroAbility" + ability);
			TriggerCondition_TimerLoop(cooldowns[ability]);
			TriggerEffect_UseHeroAbility(2, "NPC_NorthernHero01", ability);
		}
	}
}
