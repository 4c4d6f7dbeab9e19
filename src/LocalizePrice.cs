/*
 * Polls the store once a second in real time until a price other than "N/A" is available, then
 * writes it into this object's Text and stops.
 */
using System.Collections;
using UnityEngine;

public class LocalizePrice: MonoBehaviour
{
    [SerializeField]
	private string productID;

    void Start()
    {
        StartCoroutine(Localize());
    }

	IEnumerator Localize()
	{
		while (true)
		{
			if ("N/A" != Purchaser.Instance.GetLocalizedPrice (productID)) {
			UnityEngine.UI.Text text = GetComponent<UnityEngine.UI.Text>();
			if (text != null)
			{
				text.text = Purchaser.Instance.GetLocalizedPrice (productID);
				StopAllCoroutines();
			}
		}
			yield return new WaitForSecondsRealtime(1f);
		}
	}
}
