// Stand-in for UnityEngine.EventSystems: the pointer-click handler interface the game implements
// and its event data. No event system sends clicks here (the host presses buttons directly).
namespace UnityEngine.EventSystems
{
    /// <summary>Stand-in for Unity's IPointerClickHandler.</summary>
    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    /// <summary>Stand-in for Unity's PointerEventData.</summary>
    public class PointerEventData
    {
    }
}
