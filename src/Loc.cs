/*
 * Returns a term's translation from the localization manager, logging an error when it is null or
 * empty but still returning it.
 */
using UnityEngine;
using I2.Loc;

public class Loc {

	static public string Get(string msg)
	{
		var termTranslation = LocalizationManager.GetTermTranslation(msg);
		if (string.IsNullOrEmpty(termTranslation)) {
			Debug.LogError("Term " + msg + " is empty or don't exist");
		}
		return termTranslation;
	}
	
}
