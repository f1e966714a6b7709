using System;
using System.Globalization;

public partial class RMScript : RandomMap {
	// Read before the scenario loads, so that the tier is known when UtilsGT_Init writes it.
	private int _gtPlayerLevel;

	/// <summary>
	/// Reads the party level and holds it between the starting and the highest level, so the tier
	/// written later is always one of the five that the _gtNugget* tables hold.
	/// </summary>
	void UtilsGT_PreInit()
	{
		int level = int.Parse(VariableGet("playerLevel", _gtStartingPlayerLevel.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
		_gtPlayerLevel = Math.Clamp(level, _gtStartingPlayerLevel, _gtMaxPlayerLevel);
	}

	/// <summary>
	/// Writes the party tier into a quest variable at game start, where the game's own triggers can
	/// read it.
	/// </summary>
	void UtilsGT_Init()
	{
		CreateTrigger("UtilsGT_PlayerTier_" + _gtCurrentTrackingIndex);
		TriggerCondition_Always();
		TriggerEffect_QuestVarSet(_gtPlayerTier, (_gtPlayerLevel - _gtStartingPlayerLevel) / _gtLevelsPerTier);
		_gtCurrentTrackingIndex++;
	}
}
