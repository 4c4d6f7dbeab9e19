using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Serializable so Unity shows and saves it in the inspector.
/// </summary>
[Serializable]
public class WorldOfMaps
{
    public string name;

    public int id;

    public List<TextAsset> maps;

    /// <summary>
    /// The number of levels in this world, one per map file.
    /// </summary>
    public int GetLevelsCount()
    {
        return maps.Count;
    }
}
