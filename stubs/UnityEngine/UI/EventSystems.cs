// Stand-in for UnityEngine.EventSystems: the pointer-click handler interface and the event data
// the host passes when it clicks a UI object.
namespace UnityEngine.EventSystems
{
    /// <summary>Stand-in for Unity's IEventSystemHandler.</summary>
    public interface IEventSystemHandler
    {
    }

    /// <summary>Stand-in for Unity's IPointerClickHandler.</summary>
    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    /// <summary>Stand-in for Unity's PointerEventData: which button and where (screen pixels).</summary>
    public class PointerEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1,
            Middle = 2
        }

        public InputButton button { get; set; }

        public Vector2 position { get; set; }
    }
}
