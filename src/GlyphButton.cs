/*
 * Colors a button built from a normal icon, a glyph icon, a text label and their outlines, and
 * recolors the glyph while the animator is in its Pressed state. Awake subscribes to UIColorizer
 * and caches the Button. Start applies the stored colors and navigation, and OnDestroy removes the
 * listener that Awake added. On each color notification, the pressed overlay image follows
 * UIColorizer.ControlsBgColor.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

#pragma warning disable 0414

[DisallowMultipleComponent]
public class GlyphButton : MonoBehaviour, IUIAnimatorCallback
{
    [SerializeField]
    private Outline m_NormalOutline = null;
    [SerializeField]
    private Outline m_GlyphOutline = null;
    [SerializeField]
    private Outline m_TextOutline = null;
    [SerializeField]
    private Text    m_TextLabel = null;
    [SerializeField]
    private Image   m_PressedSprite = null;

    [SerializeField, HideInInspector]
    private Color m_ButtonColor = Color.white;
    [SerializeField, HideInInspector]
    private Color m_GlyphColor = Color.white;

    [SerializeField]
    private Color m_PressedColor = Color.blue;

    private Button  m_Button = null;   

    public Image    m_GlyphIcon = null;
    public Image    m_NormalIcon = null;

    public Color ButtonColor
    {
        get { return m_ButtonColor; }
        set 
        {
            m_ButtonColor = value;
            SetupButtonColor(m_ButtonColor);
        }
    }
    public Color GlyphColor
    {
        get { return m_GlyphColor; }
        set
        {
            m_GlyphColor = value;
            SetupGlyphColor(m_GlyphColor);
        }
    }
    public Color PressedTiltColor
    {
        // With no pressed image, the getter reports fully transparent black and the setter does
        // nothing.
        get { return (m_PressedSprite == null) ? new Color(0f, 0f, 0f, 0f) : m_PressedSprite.color; }
        set { if (m_PressedSprite != null) { m_PressedSprite.color = value; } }
    }

    void Awake()
    {
        UIColorizer.AddColorListener(OnGradientColorChange);
        // Cached for SetupNavigation, which runs later in Start.
        m_Button = GetComponent<Button>();
    }

    void Start()
    {
        OnGradientColorChange();

        SetupButtonColor(m_ButtonColor);
        SetupGlyphColor(m_GlyphColor);
        SetupNavigation();
    }

    void OnDestroy()
    {
        UIColorizer.RemoveColorListener(OnGradientColorChange);
    }

    private void SetupButtonColor(Color color)
    {
        if (m_NormalIcon != null)
        {
            m_NormalIcon.color = color;
        }

        // Only the local copy's alpha is zeroed, so the icon keeps the full color and the outline
        // gets the same RGB fully transparent. For example, (1,0,0,1) gives the icon opaque red
        // and the outline (1,0,0,0).
        color.a = 0f;

        if (m_NormalOutline != null)
        {
            m_NormalOutline.effectColor = color;
        }
    }

    private void SetupGlyphColor(Color color)
    {
        if (m_TextLabel != null)
        {
            m_TextLabel.color = color;
        }

        if (m_GlyphIcon != null)
        {
            m_GlyphIcon.color = color;
        }

        color.a = 0f;

        if (m_GlyphOutline != null)
        {
            m_GlyphOutline.effectColor = color;
        }

        if (m_TextOutline != null)
        {
            m_TextOutline.effectColor = color;
        }
    }
    
    private void SetupNavigation()
    {
        RuntimePlatform platform = Application.platform;

        // On every platform except tvOS, navigation is set to None, so the button can't be reached
        // by keyboard or controller navigation.
        if (platform != RuntimePlatform.tvOS)
        {
            Navigation nav = m_Button.navigation;
            nav.mode = Navigation.Mode.None;
            m_Button.navigation = nav;
        }
    }
    
    public void OnGradientColorChange()
    {
        if (PressedTiltColor != UIColorizer.ControlsBgColor)
        {
            PressedTiltColor = UIColorizer.ControlsBgColor;
        }
    }
    
    public void OnAnimationStateChanged(AnimatorStateInfo newState)
    {
        int stateHash = newState.shortNameHash;

        // Compares against the hashes of the state names, and any other state leaves the colors
        // alone. Pressed recolors only the glyph and text, and Normal restores both stored colors.
        if (Animator.StringToHash("Normal") == stateHash)
        {
            SetupButtonColor(m_ButtonColor);
            SetupGlyphColor(m_GlyphColor);
        }
        else if (Animator.StringToHash("Pressed") == stateHash)
        {
            SetupGlyphColor(m_PressedColor);
            Debug.Log("Pressed: " + stateHash);
        }
    }
}
