/*
 * Shows an aura sprite only while the tile is unlocked, and on a click makes its object the game
 * manager's active object if unlocked. It starts locked, and every change to Locked refreshes the
 * aura.
 */
using UnityEngine;

public class TileController : MonoBehaviour{
    private const float SCALE = 18f;
    public tk2dSprite activeAura;
    private bool locked;
    public TileView View { get; set; }

    public void Awake ()
    {
        Debug.LogError ("TileController was used. Delete it please from " + gameObject.name);
    }

    public bool Locked
    {
        get
        {
            return locked;
        }
        set {
            locked = value;
            UpdateAura ();
        }     
    }

    private void Start(){
        Locked = true;
        UpdateAura();
    }

    public void OnClick(){
        if (!Locked)
            GameManager.Instance.ActiveObject = gameObject;
    }

    public void UpdateAura(){
        if (activeAura != null) {
            activeAura.gameObject.SetActive (!Locked);
            // The aura's scale follows the tile sprite's scale times 18.
            activeAura.scale = GetComponent<tk2dSprite> ().scale * SCALE;
        }
    }
    private void OnMouseUpAsButton() {
        OnClick();
    }
}
