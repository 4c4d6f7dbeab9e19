using UnityEngine;
using UnityEngine.UI;
 
public class StarPanelView : MonoBehaviour 
{
	[SerializeField]
	private Sprite m_AchievedStar = null;
	
	[SerializeField] 
	private Sprite m_NonAchievedStar = null;

	[SerializeField]
	private Image[] m_Stars = null;


	private float m_AnimatePeriod = 1f;
	public float AnimationTime { get; private set; }

	private bool m_IsAnimating = false;
	private int m_AnimateIndex = 0;
	private int m_EarnedStars = 0;

	/// <summary>
	/// Empties every star, then fills the first count stars one at a time, from the first star on
	/// each call; with no stars earned nothing fills.
	/// </summary>
	public void SetupStars(int count, float secPerStar = 1.0f)
	{
		m_AnimatePeriod = secPerStar;
		m_EarnedStars = count;
		m_AnimateIndex = 0;

		for (int i = 0; i < m_Stars.Length; i++)
		{
			m_Stars[i].fillAmount = 0f;
		}

		m_IsAnimating = count > 0;

	}

	private void FixedUpdate()
	{
		if (m_IsAnimating)
		{
			// Adds secPerStar per second, so 2 fills a star in half a second.
			m_Stars[m_AnimateIndex].fillAmount = Mathf.MoveTowards(m_Stars[m_AnimateIndex].fillAmount, 1, Time.fixedDeltaTime * m_AnimatePeriod);

			if (m_Stars[m_AnimateIndex].fillAmount == 1f)
				m_AnimateIndex++;

			if (m_AnimateIndex >= m_EarnedStars)
			{
				m_IsAnimating = false;
			}

		}
	}

	/// <summary>
	/// Start resets the rate to 1, so AnimationTime is one second per slot. Three slots give 3.
	/// </summary>
	void Start () 
	{
		m_AnimatePeriod = 1.0f;
		AnimationTime = m_AnimatePeriod * m_Stars.Length;
	}
	
 }
