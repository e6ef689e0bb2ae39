using UnityEngine;

/// <summary>
/// Gives one live T: the one in the scene if there is one, else a new GameObject with a T added.
/// Subclasses keep their constructors protected so Instance is the way in.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	static T instance;

	public static T Instance
	{
		get
		{
			// A destroyed instance compares equal to null, so an unloaded scene gets a fresh one.
			if (instance == null)
			{
				instance = (T)FindObjectOfType(typeof(T));
				if (instance == null)
				{
					GameObject singleton = new GameObject(typeof(T).Name);
					instance = singleton.AddComponent<T>();
				}
			}
			return instance;
		}
	}
}
