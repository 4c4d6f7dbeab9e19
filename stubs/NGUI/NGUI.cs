// Stand-in for the NGUI plug-in: the widgets, panel, table, root, tween trigger and real-time clock the game touches.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Stand-in for NGUI's widget: holds its colour; draws nothing.</summary>
public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
}

/// <summary>Stand-in for NGUI's sprite widget.</summary>
public class UISprite : UIWidget
{
}

/// <summary>Stand-in for NGUI's label widget: holds its text.</summary>
public class UILabel : UIWidget
{
    public string text = "";
}

/// <summary>Stand-in for NGUI's texture widget: holds its texture.</summary>
public class UITexture : UIWidget
{
    public Texture mainTexture;
}

/// <summary>Stand-in for NGUI's root: the virtual screen height the UI is laid out for.</summary>
public class UIRoot : MonoBehaviour
{
    public int manualHeight = 720;
}

/// <summary>
/// Stand-in for NGUI's table: Reposition lays out its children (they have no size here, so their
/// places stay); repositionNow asks for that on the next LateUpdate.
/// </summary>
public class UITable : MonoBehaviour
{
    public bool repositionNow;

    public void Reposition()
    {
        repositionNow = false;
    }

    private void LateUpdate()
    {
        if (repositionNow)
        {
            Reposition();
        }
    }
}

/// <summary>Stand-in for NGUI's panel: its refresh calls have nothing to redraw here.</summary>
public class UIPanel : MonoBehaviour
{
    public void Invalidate(bool includeChildren)
    {
    }

    public void UpdateAnchors()
    {
    }

    public void SetDirty()
    {
    }

    public void Update()
    {
    }
}

/// <summary>Stand-in for NGUI's delegate wrapper used by its events.</summary>
public class EventDelegate
{
    /// <summary>The wrapped call.</summary>
    public delegate void Callback();

    private readonly Callback m_Callback;

    public EventDelegate(Callback call)
    {
        m_Callback = call;
    }
}

/// <summary>Stand-in for NGUI's UIPlayTween: the calls to make when its tweens finish (none run here).</summary>
public class UIPlayTween : MonoBehaviour
{
    public List<EventDelegate> onFinished = new List<EventDelegate>();
}

/// <summary>Stand-in for NGUI's RealTime: frame time that ignores Time.timeScale.</summary>
public static class RealTime
{
    public static float deltaTime
    {
        get { return Time.unscaledDeltaTime; }
    }
}
