using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Banner in the middle of the game screen, such as "SHUFFLE" while the board is shuffled.
/// </summary>
public class CenterMessage : MonoBehaviour
{
    [SerializeField]
    private Text m_Label = null;

    public bool IsShown
    {
        get { return gameObject.activeSelf; }
    }

    public void Show(string message)
    {
        m_Label.text = message;
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
