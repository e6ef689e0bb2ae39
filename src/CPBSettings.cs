using UnityEngine;

public class CPBSettings
{
	static CPBSettings instance;
	
	/// <summary>
	/// Private, so Instance is the only source of this object.
	/// </summary>
	CPBSettings(){}

	public static CPBSettings Instance
	{
		get
		{
			// Built on first access; every later call returns that object.
			if (instance == null)
			    instance = new CPBSettings ();
			return instance;
		}

	}
}
