/*
 * Shows a splash image picked at random from screensChina as soon as the object starts, and starts
 * a coroutine that later replaces the scene with the map scene.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SplashController : MonoBehaviour
{
    [SerializeField]
    private Sprite[] screens;

    [SerializeField]
    private Sprite[] screensChina;

    [SerializeField]
    private Image mainImg;

    private void Start()
    {
        StartCoroutine(MoveToMap());
        var r = new System.Random();
        // System.Random.Next(n) returns 0 to n-1, so any index is valid when the array has at
        // least one sprite.
        mainImg.sprite = screensChina[r.Next(screensChina.Length)];
    }

    /// <summary>Keeps the splash up for Constants.kSplashSeconds, then moves on to the map.</summary>
    private System.Collections.IEnumerator MoveToMap()
    {
        // Scaled game time, so a zero time scale would hold the splash indefinitely.
        yield return new WaitForSeconds(Constants.kSplashSeconds);
        SceneManager.LoadScene(Constants.SceneNames.MapScene.ToString());
    }
}
