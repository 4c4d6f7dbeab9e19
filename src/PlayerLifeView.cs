/*
 * Shows a life bar through the filler image's fill amount; Awake starts it empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerLifeView : MonoBehaviour
{
	[SerializeField]
	private Image m_EmptyLife = null;

	[SerializeField]
	private Image m_LifeFiller = null;

	void Awake()
	{
		Setup(0f);
	}

	public void Setup(float progress)
	{
		m_LifeFiller.fillAmount = progress;
	}

}
