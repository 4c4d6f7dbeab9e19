using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shared loading bar whose Show and Hide calls are counted. The bar disappears only after as many
/// Hide calls as Show calls.
/// </summary>
public class LoadingBarView : MonoBehaviour, IUIAnimatorCallback 
{
	/*
     * Static instance of progress bar view. Depends of the usage of
     * show or hide method, you would need single bar on scene
     */
	private static LoadingBarView _instance = null;

	private const string ShowTrigger = "Show_fadein";
	private const string HideTrigger = "Hide_fadeout";

	[SerializeField]
	protected Image[] m_Indicators = null;

	/*
     * Height of loading bar, related to parent rect
     * "1" mean that bar would take the hole view
     */
	[SerializeField, Range(0, 1)]
	private float m_NormalizedHeight = 1f;

	/*
     * Alpha parameters for loading bar. What alpha value would bee
     * used when element reach min or max value. Orientation related
     */
	[SerializeField, Range(0f, 1f)]
	private float m_MaxAlpha = 1f;
    [SerializeField, Range(0f, 1f)]
	private float m_MinAlpha = 0f;

	[SerializeField]
	private Animator m_Animator = null;

	[SerializeField]
	private float m_Speed = 1f;

	[SerializeField]
	private BarAlignment m_Alignment = BarAlignment.Top;

	private int m_shownCnt = 0;

	public bool IsShown
	{
		get
		{
			return m_shownCnt > 0;
		}
	}

	protected int ShownCount
	{
		get
		{
			return m_shownCnt;
		}
		set
		{
			m_shownCnt = m_shownCnt >= 0 ? value : 0;
		}
	}

	private int m_CurrentIndex = 0;

	#region PublicMethods

	/// <summary>
	/// Instantiates the prefab only when no bar exists. An existing bar keeps its object but takes
	/// the new speed and alignment. Passing show adds one to the show count.
	/// </summary>
	public static void CreateBar(GameObject prefab, BarAlignment align,bool show, float speed=1f)
	{
		if (_instance == null)
		{
			GameObject temp = GameObject.Instantiate(prefab);
			temp.transform.SetParent(UIViewManager.Instance.transform);
			// Last sibling draws it above the other views. Scale is reset because SetParent keeps
			// the world scale.
			temp.transform.SetAsLastSibling();
			temp.transform.localScale = Vector3.one;
			_instance = temp.GetComponent<LoadingBarView>();
		}

		_instance.m_Speed = speed;

		_instance.m_Alignment = align;
		if (show)
			_instance.Show();
	}


	public void SetAlignment(BarAlignment alignment)
	{
		m_Alignment = alignment;
	}

	/*
     * Static property to be able to give easy
     * mechanism to get instance
     */
	public static LoadingBarView Instance
	{
		get
		{
			return _instance;
		}
	}

	#endregion

	#region UnityEvents

	void Awake()
	{
        if (_instance == null)
        {
            _instance = this;
        }

		// Indicators start fully transparent.
		foreach (Image item in m_Indicators)
		{
			Color tmpColor = item.color;
			tmpColor.a = 0;
			item.color = tmpColor;
		}
    }

    void OnDestroy()
    {
        StopAllCoroutines();
        // Cleared so the next CreateBar builds a new bar.
        _instance = null;
    }

	#endregion

	#region PrivateMethods

	private void SetupPosition()
	{
		RectTransform rectTransform = transform as RectTransform;
		Vector2 minAnchor = Vector2.zero;
		Vector2 maxAnchor = Vector2.one;

		switch (m_Alignment)
		{
			case BarAlignment.Top:
				{
					// With height 0.25, anchors run from 0.75 to 1, the top quarter of the parent.
					// Any other alignment fills the whole parent.
					minAnchor.y = 1 - m_NormalizedHeight;
					maxAnchor.y = 1;
				}
				break;
			case BarAlignment.Bottom:
				{
					minAnchor.y = 0;
					maxAnchor.y = m_NormalizedHeight;
				}
				break;
		}

		rectTransform.anchorMin = minAnchor;
		rectTransform.anchorMax = maxAnchor;
		rectTransform.anchoredPosition = Vector2.zero;
	}

	#endregion

	#region IBarView

	/// <summary>
	/// Only the first Show resets the index and layout. Later calls only raise the count.
	/// </summary>
	public virtual void Show()
	{
		if (IsShown)
		{
			++ShownCount;
			return;
		}

		++ShownCount;

		m_CurrentIndex = 0;
		SetupPosition();
        
		gameObject.SetActive(true);

	}

	/// <summary>
	/// Extra Hide calls at zero are ignored.
	/// </summary>
	public virtual void Hide()
	{
		if (!IsShown)
			return;


		--ShownCount;

		if (IsShown)
			return;

		gameObject.SetActive(false); 
    }

	/// <summary>
	/// Any animator state change after the count reaches zero destroys the bar.
	/// </summary>
	public virtual void OnAnimationStateChanged(AnimatorStateInfo newState)
	{
        if (!IsShown)
        {
            Destroy(gameObject);
        }
	}

	#endregion
}
