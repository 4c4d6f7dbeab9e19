/*
 * Once GameManager and GameGrid both exist, shows or hides each listed booster button according to
 * whether that booster type is unlocked, then stops.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BoostersUnlocker : MonoBehaviour
{
    [SerializeField]
    private BoosterController[] boosters;

    private void Start()
    {
        StartCoroutine(UnlockBoostersCoroutine());
    }

    private IEnumerator UnlockBoostersCoroutine()
    {
        while(true)
        {
            // to avoid edge nulls
            if (GameManager.Instance == null || GameGrid.Instance == null)
            {
                yield return GlobalActions._waitForEndOfFrame;
                continue;
            }
            // Runs a single pass, so later unlocks do not change visibility here.
            foreach (BoosterController boosterController in boosters)
            {
                boosterController.gameObject.SetActive(GameData.Get().HasUnlockedBooster(boosterController.Type));
            }
            yield break;
        }
    }
}
