using System;

public partial class RMScript : RandomMap {
	/// <summary>
	/// Places every external object of the loaded scenario for its player at its point, each by its
	/// own ObjectDef, and adds it to the class given so that AI attacks can find it.
	/// </summary>
	void PlaceExternalObjects(Class targetClass)
	{
		foreach (ExternalObject external in GetExternalObjects())
		{
			ObjectDef def = new ObjectDef("ExternalObject_" + m_CurrentObjectIndex);
			def.AddItem(external.mProtoUnit, 1, 0.0f);
			def.AddToClass(targetClass);
			def.PlaceAtLoc(external.mPlayerID, XMetersToFraction(external.mX), ZMetersToFraction(external.mZ), 1);
			m_CurrentObjectIndex++;
		}
	}
}
