/*
 * Holds static UI colors and an in-game color scheme for the whole app. Setting any of the four
 * screen and control colors, singly or together through SetupColors, invokes a shared UnityEvent
 * so that registered listeners can react. The in-game begin color and the scheme are stored
 * without notifying anyone.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


public static class UIColorizer
{
    /// <summary>
    /// Listeners stay registered on this static event until RemoveColorListener takes them off.
    /// </summary>
    private static UnityEvent OnColorChanged = new UnityEvent ();
    private static Color m_UIScreensBgUpColor = Color.white;
    private static Color m_UIScreensBgColor = Color.white;
    private static Color m_UIControlBgColor = Color.white;
    private static Color m_UIControlFgColor = Color.white;

    private static Color m_IngameBeginColor = Color.white;
    private static Color [] m_IngameBgColorScheme = null;


    // Single color properties

    public static Color ScreenBgColor
    {
        get
        {
            return m_UIScreensBgColor;
        }
        set
        {
            // The field is assigned before Invoke, so each listener reads the new color. Setting
            // an equal color raises no event.
            if (m_UIScreensBgColor != value)
            {
                m_UIScreensBgColor = value;
                OnColorChanged.Invoke ();
            }
        }
    }

    public static Color ScreenBgUpColor
    {
        get
        {
            return m_UIScreensBgUpColor;
        }
        set
        {
            if (m_UIScreensBgUpColor != value)
            {
                m_UIScreensBgUpColor = value;
                OnColorChanged.Invoke ();
            }
        }
    }
    
    public static Color ControlsBgColor
    {
        get
        {
            return m_UIControlBgColor;
        }
        set
        {
            if (m_UIControlBgColor != value)
            {
                m_UIControlBgColor = value;
                OnColorChanged.Invoke ();
            }
        }
    }
    
    public static Color ControlsFgColor
    {
        get
        {
            return m_UIControlFgColor;
        }
        set
        {
            if (m_UIControlFgColor != value)
            {
                m_UIControlFgColor = value;
                OnColorChanged.Invoke ();
            }
        }
    }


    public static Color IngameBeginColor
    {
        get
        {
            return m_IngameBeginColor;
        }
        set
        {
            // Unlike the four UI colors, this setter raises no OnColorChanged event.
            if (m_IngameBeginColor != value)
            {
                m_IngameBeginColor = value;
            }
        }
    }


    // Color array
    public static Color [] IngameBgColorScheme
    {
        get { return m_IngameBgColorScheme; }
        set
        {

            // A null on either side is assigned directly; otherwise the array is replaced only
            // when the two hash codes differ. Neither branch raises OnColorChanged.
            if (m_IngameBgColorScheme == null || value == null)
            {
                m_IngameBgColorScheme = value;
            } 
            else if (m_IngameBgColorScheme.GetHashCode () != value.GetHashCode ())
            {
                m_IngameBgColorScheme = value;
            }
        }
    }


    // setup multiple colors
    public static void SetupColors (Color uiBg, Color uiUpBg, Color uiControl, Color uiControlBg)
    {
        // All four fields are written before a single Invoke, so listeners run once and see the
        // full new set, even when no color actually changed. uiControl feeds the foreground color
        // and uiControlBg the background color.
        m_UIScreensBgUpColor = uiUpBg;
        m_UIScreensBgColor = uiBg;
        m_UIControlFgColor = uiControl;
        m_UIControlBgColor = uiControlBg;

        OnColorChanged.Invoke ();
    }


    // listener
    public static void AddColorListener (UnityAction listener)
    {
        // A null listener is ignored rather than added to the event.
        if (listener == null) return; 

        OnColorChanged.AddListener (listener);
    }

    public static void RemoveColorListener (UnityAction listener)
    {
        if (listener == null) return; 

        OnColorChanged.RemoveListener (listener);
    }

}
