/*
 * Runs coroutines for callers without a MonoBehaviour of their own: Start hands each one to a
 * single hidden host object, which is created on first use.
 */
using UnityEngine;
using System.Collections;

namespace I2.Loc
{
    public class CoroutineManager : MonoBehaviour
    {
        private static CoroutineManager mInstance;

        private static CoroutineManager pInstance
        {
            get
            {
                if (mInstance == null)
                {
                    var go = new GameObject ("_Coroutiner");
                    go.hideFlags = HideFlags.HideAndDontSave;
                    mInstance = go.AddComponent<CoroutineManager> ();
                    // Guarded so the host can also be built outside play mode, where
                    // DontDestroyOnLoad does not apply.
                    if (Application.isPlaying)
						DontDestroyOnLoad(go);
                }
				return mInstance;
			}
		}

		void Awake()
		{
            if (Application.isPlaying)
				DontDestroyOnLoad(this.gameObject);
		}


		public static Coroutine Start( IEnumerator coroutine )
		{
			return pInstance.StartCoroutine(coroutine);
		}
	}

}
