using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scriptable object that contains list of screens you can find in the game
/// this list is used to find views by type via extension methods of <see cref="UIScreens"/>
/// </summary>
[CreateAssetMenu]
public class UIScreensList : ScriptableObject
{
    #region Public and serialized fields
    [SerializeField]
    private List<GameObject> m_AvaliableScreens = null;
    #endregion

    #region Public and serialized methods
    /// <summary>
    /// Gets the first screen associated with a type selected
    /// </summary>
    /// <param name="type">Type.</param>
    public GameObject GetByType(ScreenType type)
    {
        // Returns null when no screen has a BasePopupView of that type; the first match wins.
        return m_AvaliableScreens.Find(x => 
            { 
                // Screens with no BasePopupView are skipped.
                BasePopupView sv = x.GetComponent<BasePopupView>(); 
                return sv != null &&
                    sv.Type.Equals(type); 
            });
    }

    /// <summary>
    /// Gets all available screens.
    /// </summary>
    public GameObject[] GetAll()
    {
        // A copy, so callers can't change the serialized list.
        return m_AvaliableScreens.ToArray();
    }
    #endregion
}
