// Stand-in for the Standard Assets image effect Blur (camera blur): holds its size; draws nothing.
using UnityEngine;

/// <summary>Stand-in for the camera Blur image effect.</summary>
public class Blur : MonoBehaviour
{
    public float blurSize = 3f;
}
