using System;

public partial class RMScript : RandomMap {
	/// <summary>
	/// Points a trigger at a named area of the scenario, by the trigger location string of its
	/// centre.
	/// </summary>
	string UtilsAH_ConvertAreaToTriggerString(string areaName)
	{
		Area area = GetArea(areaName);
		return GetTriggerLocationString(area.mCenterX, area.mCenterZ);
	}

	/// <summary>
	/// Places a grouping for the player at x, z meters. The name carries the caller's prefix and
	/// index and its own counter, so several groupings of one camp stay unique.
	/// </summary>
	void UtilsAH_AddGrouping(int playerID, string grouping, float x, float z, string prefix, int index, bool rotate)
	{
		// A turned grouping keeps camps built from the same grouping from all looking alike.
		float rotation = rotate ? RandInt(0, 359) : 0.0f;
		PlaceGrouping(playerID, grouping, prefix + index + "_GROUPING_" + m_CurrentGroupIndex, x, z, rotation, playerGroupingClass);
		m_CurrentGroupIndex++;
	}
}
