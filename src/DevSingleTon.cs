using System;
using UnityEngine;

/// <summary>
/// The one instance of a developer tool, made on first use. A component gets its own object,
/// kept across scene loads.
/// </summary>
public static class DevSingleTon<T> where T : class
{
	private static readonly object instanceLock = new object();
	private static T instance;

	public static T Instance
	{
		get
		{
			lock (instanceLock)
			{
				if (instance == null)
				{
					if (typeof(Component).IsAssignableFrom(typeof(T)))
					{
						var go = new GameObject(typeof(T).Name);
						UnityEngine.Object.DontDestroyOnLoad(go);
						instance = go.AddComponent(typeof(T)) as T;
					}
					else
					{
						instance = Activator.CreateInstance<T>();
					}
				}
				return instance;
			}
		}
	}
}
