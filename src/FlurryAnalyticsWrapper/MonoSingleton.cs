/*
 * Generic lazy singleton for MonoBehaviours: Instance finds an existing T in the scene, or creates
 * a persistent GameObject holding one. Once any instance is destroyed, Instance returns null for
 * good, because the static flag is never reset.
 */
using UnityEngine;

namespace FlurryAnalyticsWrapper
{
	public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		
		private static T s_Instance;

		public static T Instance
		{
			get
			{
				if (s_IsDestroyed)
				{
					return null;
				}
				
				if (s_Instance == null)
				{
					s_Instance = FindObjectOfType(typeof(T)) as T;
					
					if (s_Instance == null)
					{
						var obj = new GameObject(typeof(T).Name);
						DontDestroyOnLoad(obj);
						s_Instance = obj.AddComponent(typeof(T)) as T;
					}
				}
				
				return s_Instance;
			}
		}

		private static bool s_IsDestroyed;

		protected virtual void OnDestroy()
		{
			if (s_Instance)
			{
				Destroy(s_Instance);
			}
			
			s_Instance = null;

			s_IsDestroyed = true;
		}
	}
}
