// Stand-in for UnityEngine.ScriptableObject: a data object outside the scene, made by CreateInstance.
using System;

namespace UnityEngine
{
    /// <summary>Stand-in for Unity's ScriptableObject.</summary>
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        /// <summary>Creates the object; outside BuildAsset it gets Awake and OnEnable at once, as in Unity.</summary>
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Cloner.FillDefaults(so);
            if (World.AssetDepth == 0)
            {
                Messages.Send(so, "Awake");
                Messages.Send(so, "OnEnable");
            }
            return so;
        }
    }
}
