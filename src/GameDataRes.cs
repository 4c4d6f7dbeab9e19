/*
 * Asset data holding a named list of map worlds and one separate test world.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class GameDataRes : ScriptableObject
{
    public string name;

    public List<WorldOfMaps> worlds;
    public WorldOfMaps testWorld;
	

    void XXXOnEnable()
    {

        this.worlds = new List<WorldOfMaps>();
        this.testWorld = new WorldOfMaps();

    }
}
