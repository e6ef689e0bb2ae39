using UnityEngine;

public class CPBSettings
{
	static CPBSettings instance;

	/// <summary>
	/// Root URL of the puzzle server; CPBNetwork builds every request from it.
	/// </summary>
	public string serverRootURL = "https://api-prod.gameserver.example/api/v1/";
	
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
