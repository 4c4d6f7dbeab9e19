/*
 * Exposes a flag that shows or hides a tk2d UI mask object along with it. Start turns the mask
 * off.
 */
using UnityEngine;

public class WhaleMaskController : MonoBehaviour
{
    [SerializeField]
    tk2dUIMask mask;

    private bool isMaskActive;

    public bool IsMaskActive
    {
        get 
        {
            return isMaskActive;
        }
        set
        {
            isMaskActive = value;
            mask.gameObject.SetActive (isMaskActive);
        }
    }

    void Start ()
    {
        IsMaskActive = false;
    }
}
