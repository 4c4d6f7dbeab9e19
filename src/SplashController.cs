using UnityEngine;
using System;
using UnityEngine.UI;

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
        var r = new System.Random();
        // Picks one of the images at random on every launch.
        mainImg.sprite = screensChina[r.Next(screens.Length)];
    }
}
