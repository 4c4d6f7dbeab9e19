using UnityEngine;

/// <summary>
/// Shows a row of image elements (stars, hearts) where the first count are lit.
/// </summary>
public class BaseImageDisplayController : MonoBehaviour
{
    [SerializeField]
    protected BaseImageDisplayerElement[] elems = null;

    /// <summary>
    /// Shows the first count elements and hides the rest.
    /// </summary>
    public void Display(int count)
    {
        for (int i = 0; i < elems.Length; i++)
        {
            if (i < count)
                elems[i].Display();
            else
                elems[i].Hide();
        }
    }

    public void HideAll()
    {
        Display(0);
    }

    protected virtual void OnDisable()
    {
        HideAll();
    }
}
