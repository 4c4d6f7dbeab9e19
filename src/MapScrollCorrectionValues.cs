/*
 * Editor-creatable asset listing a float normal for each level number.
 */
using UnityEngine;

[CreateAssetMenu ()]
public class MapScrollCorrectionValues : ScriptableObject
{
    [SerializeField]
    public System.Collections.Generic.List<LevelNormal> LevelNormals = null;
}


[System.Serializable]
public class LevelNormal
{
    public int level;
    public float normal;
}
