// Stand-in for Unity UI Extensions' Gradient effect: holds its two colours; draws nothing.
namespace UnityEngine.UI.Extensions
{
    /// <summary>Stand-in for UI Extensions' vertical gradient between two colours.</summary>
    public class Gradient : MonoBehaviour
    {
        public Color vertex1 = Color.white;
        public Color vertex2 = Color.black;
    }
}
