/*
 * Gives each subclass one global instance, looked up lazily: the cached one, else one found in the
 * scene, else a new GameObject carrying the component. Quitting clears the cache.
 */
using UnityEngine;


public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
	static T instance;
	
	public static T Instance
	{
		get
		{
			if (instance == null) instance = FindObjectOfType(typeof(T)) as T;
            if (instance == null) instance = new GameObject(typeof(T).ToString(), typeof(T)).GetComponent<T>();
			
			return instance;
		}
	}

	protected MonoSingleton() { }

	void OnApplicationQuit()
	{
		instance = null;
	}
}
