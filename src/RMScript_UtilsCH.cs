using System;

public partial class RMScript : RandomMap {
	/// <summary>
	/// The first infantry factory of each civ, in the civ order of the m_TechData_* tables. The civ
	/// codes are placeholders of this project, used by its stand-in scenarios.
	/// </summary>
	private readonly string[] m_CivFactory_INF01 = new string[] { "Civ0_Bld_Barracks", "Civ1_Bld_Barracks", "Civ2_Bld_Barracks", "Civ3_Bld_Barracks", "Civ4_Bld_Barracks", "Civ5_Bld_Barracks", "Civ6_Bld_Barracks", "Civ7_Bld_Barracks" };

	string UtilsCH_GetCivFactory_INF01(int playerID)
	{
		return m_CivFactory_INF01[GetPlayerCiv(playerID)];
	}
}
