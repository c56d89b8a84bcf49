using UnityEngine;

/// <summary>
/// Singleton&lt;T&gt;.Instance is the one live T, made on first use on a GameObject of its own that
/// survives scene loads. A destroyed instance reads as null and is made again.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject singleton = new GameObject(typeof(T).Name);
				instance = singleton.AddComponent<T>();
				DontDestroyOnLoad(singleton);
			}
			return instance;
		}
	}
}
