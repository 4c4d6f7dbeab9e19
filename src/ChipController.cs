/*
 * Shows one board chip: a tinted main sprite with a shader mask, extra translucent sprites, aura
 * sprites and a circle collider. Create instantiates the prefab, stores the palette and calls
 * SetId, which hides the chip for a negative id or colours it from palette[id] when a palette is
 * given. UpdateColor is reached from SetId, SetAnimationState and the IsChameleon swaps, and it
 * switches between the resting look and the moving look. savedMainColor keeps the real colour
 * while a chameleon shows white. A click picks the chip as the active object only while its aura
 * is on.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class ChipController : MonoBehaviour
{
	/// <summary>
	/// Alpha on the 0–255 scale for the extra sprites, about 0.27 once converted to Color.
	/// </summary>
	public const int ADDITIONAL_ALPHA = 70;
    public GameObject mainSprite;
    public GameObject mainOnBaseSprite;
    public GameObject[] animationControllers;
	public tk2dSprite[] additionalSprites;
    public tk2dSprite[] auraSprites;
    public GameObject mask;
	bool isChameleon = false;

	int id = 0;
	List<Color> palette = null;
	tk2dSprite colorSprite;
    Color mainColor;
    Color inactiveColor;
    Color chameleonMainColor;
    Color savedMainColor;
	bool playState;
    private bool isActive;

    private float colliderRadius;
    private Vector3 baseMainScale;
    private Vector3 baseAdditionalScale;

	void Awake ()
	{
		colorSprite = mainSprite.GetComponent<tk2dSprite> ();
        mainColor = GameGrid.BASE_CHIP_COLOR;
        savedMainColor = mainColor;
        inactiveColor = new Color32 (255, 255, 255, ADDITIONAL_ALPHA);
        chameleonMainColor = new Color32 (255, 255, 255, 255);
		colorSprite.color = mainColor;

        // Base scales are kept so SwapToNormal can undo the enlarged chameleon scale. When the
        // additional array is set, it must have at least one element.
        baseMainScale = colorSprite.scale;
        if (additionalSprites != null){
            baseAdditionalScale = additionalSprites [0].scale;
        } else {
            baseAdditionalScale = Vector3.one;
        }

		playState = false;
        UpdateAura(false);
        isChameleon = false;
        // The radius is cached because SetId may destroy the collider and later re-add it with
        // this radius.
        colliderRadius = this.GetComponent<CircleCollider2D>().radius;
        mask.GetComponent<MeshFilter>().mesh.Clear();
    }

	void Update () { }

	/// <summary>
	/// Any negative id hides the chip and removes its collider. A non-negative id must be a valid
	/// palette index when a palette is set, and the collider is re-added after the GlobalActions
	/// delay if it is missing.
	/// </summary>
	public void SetId (int id) {
        this.id = id;
		if (id < 0) {
			colorSprite.enabled = false;
			colorSprite.GetComponent<Renderer> ().enabled = false;
			CircleCollider2D circleCol = GetComponent<CircleCollider2D> ();
			if (circleCol != null) { Destroy (circleCol); }

			if (additionalSprites != null) {
				for (var i = 0; i < additionalSprites.Length; i++) {
					additionalSprites [i].GetComponent<Renderer> ().enabled = false;
				}
			}
            mask.SetActive(false);
            mainOnBaseSprite.SetActive(false);
		} else {
			colorSprite.enabled = true;
			colorSprite.GetComponent<Renderer> ().enabled = true;
            GlobalActions.Instance.InvokeWithDelay(() =>
            {
                if (this == null) // complete golems and other kind of boosters may destroy chip
                    return;
                if (GetComponent<CircleCollider2D>() == null) {
                    gameObject.AddComponent<CircleCollider2D>();
                    GetComponent<CircleCollider2D>().radius = colliderRadius;
                }
            }, GlobalActions._wait0dot1Second);
			if (additionalSprites != null) {
				for (var i = 0; i < additionalSprites.Length; i++) {
					additionalSprites [i].GetComponent<Renderer> ().enabled = true;
				}
			}
			if (palette != null && palette.Count > 0) {
                savedMainColor = palette[id];
                UpdateColor(palette[id]);
			}
		}
		// For example, id 3 names the object "chip id3".
		name = string.Format ("chip id{0}", this.id);
	}

	public bool IsChameleon 	{
		get { return isChameleon; }
		set {
			isChameleon = value;
			if (isChameleon) {
				SwapToChameleon ();
			} else {
				SwapToNormal ();
			}
		}
	}

    public bool IsAuraActive
    {
        get { return isActive; }
    }

	/// <summary>
	/// The extra sprites take the main colour with alpha 70, fading to it over one second. The
	/// moving state shows every extra sprite and the base sprite and hides the mask and the main
	/// sprite. The resting state keeps only the first extra sprite and shows the mask unless the
	/// chip is a chameleon.
	/// </summary>
	public void UpdateColor (Color curColor)
	{
        mainColor = curColor;
        this.mask.GetComponent<Renderer>().material.SetColor("_InnerColor", mainColor);

        colorSprite.color = mainColor;
        Color curInactiveColor = mainColor;
        curInactiveColor.a = inactiveColor.a;
        if (additionalSprites != null) {
			for (var i = 0; i < additionalSprites.Length; i++) {
                if (playState) {
                    additionalSprites[i].gameObject.SetActive(true);
                    this.mask.SetActive(false);
                    mainSprite.SetActive(false);
                    mainOnBaseSprite.SetActive(true);
                    additionalSprites[i].DOColor(curInactiveColor, 1f);
                } else {
                    if (i != 0) {
                        additionalSprites[i].gameObject.SetActive(false);
                    }
                    if (!isChameleon) {
                        this.mask.SetActive(true);
                    }
                    mainSprite.SetActive(true);
                    mainOnBaseSprite.SetActive(false);
                    additionalSprites[i].DOColor(curInactiveColor, 1f);

                }
			}
		}
	}

	public void SwapToChameleon () {
		tk2dSpriteCollectionData chameleonTheme = tk2dSystem.LoadResourceByName<tk2dSpriteCollectionData>("theme_default");
        if (colorSprite != null) {
            colorSprite.SetSprite (chameleonTheme, "chameleon");
            // Dividing by 0.75 enlarges the chameleon sprite by about a third, so a scale of 0.75
            // becomes 1.
            colorSprite.scale = baseMainScale /0.75f;
        }
		if (additionalSprites != null) {
			for (var i = 0; i < additionalSprites.Length; i++) {
				additionalSprites [i].SetSprite (chameleonTheme, "chameleon");
                additionalSprites[i].scale = baseAdditionalScale / 0.75f;
            }
		}
        // The real colour is stored before the white tint replaces it, so SwapToNormal can restore
        // it.
        savedMainColor = mainColor;
		UpdateColor (chameleonMainColor);
		mask.SetActive(false);
	}

	public void SwapToNormal () {
		tk2dSpriteCollectionData chameleonTheme = tk2dSystem.LoadResourceByName<tk2dSpriteCollectionData>("theme_default");
        if (colorSprite != null) {
            colorSprite.SetSprite(chameleonTheme, "tile_circle");
            colorSprite.scale = baseMainScale;
        }

        if (additionalSprites != null) {
			for (var i = 0; i < additionalSprites.Length; i++) {
				additionalSprites [i].SetSprite (chameleonTheme, "tile_circle");
                additionalSprites[i].scale = baseAdditionalScale;
            }
        }
        UpdateColor(savedMainColor);
        // Only id -1 keeps the mask hidden here.
        mask.SetActive (id != -1);
	}

    public int Id
    {
		get { return id; }
    }

    public Vector3 Scale {
        get { return this.transform.localScale; }
    }

    public static ChipController Create (Vector2 pos, GameObject parent, int id = 0, List<Color> aPal = null)
    {
        var prefab = Resources.Load("DefaultChip") as GameObject;
        GameObject go = Instantiate(prefab);
		var item = go.GetComponent(typeof(ChipController)) as ChipController;
		item.transform.SetParent (parent.transform);
        // The palette must be set before SetId, which reads it to colour the chip.
        item.palette = aPal;

        item.SetId(id);
        return item;
    }


	public void UpdateSize(Vector3 scale)
	{
        // Divides by 45, so an input of (90, 90, 45) becomes (2, 2, 1).
        Vector3 defScale = scale/45;
        transform.localScale = defScale;
	}

	public void SetAnimationState (bool playState) {
        if (animationControllers != null) {
            // Repeating the current state does nothing, so the tweens are not restarted.
            if (playState == this.playState)
            {
                return;
            }
            this.playState = playState;
            for (var i = 0; i < animationControllers.Length; i++)
            {
                var animator = animationControllers[i].GetComponent<DOTweenAnimation>();
                if (playState)
                {
                    animator.DOPlayById("start_move");
                }
                else
                {
                    animator.DOPause();
                    animator.DORewind();
                }
            }
            // A chameleon shows the white tint, so its saved real colour stays for SwapToNormal.
            if (!isChameleon)
            {
                savedMainColor = mainColor;
            }
            UpdateColor(mainColor);
		}
	}

	public void StartInfiniteMoveAnimation (DOTweenAnimation animator) {
		animator.DOPause();
		animator.DOPlayById("free_movement");
	}

    /// <summary>
    /// Sets the flag read by OnMouseDown and shows or hides every aura sprite.
    /// </summary>
    public void UpdateAura(bool isActive)
    {
        this.isActive = isActive;

        if (auraSprites != null)
        {
            for (int i = 0; i < auraSprites.Length; i++)
            {
                auraSprites[i].gameObject.SetActive(isActive);
            }
        }
    }

    public void OnMouseDown()
    {
        // Clicks are ignored unless the aura is on.
        if (IsAuraActive)
        {
            GameManager.Instance.ActiveObject = gameObject;
        }
    }
}
