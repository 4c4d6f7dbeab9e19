using UnityEngine;

/// <summary>
/// A hero animation controller that has no animation and always reports idle.
/// </summary>
public class AirBallAnimationController : MonoBehaviour, IHeroAnimationController
{
    public AirBallAnimationController()
    {}

    // Use this for initialization
    void Start () 
    {
    }
    
    // Update is called once per frame
    void Update () 
    {
    }

    /// <summary>
    /// Always true, so HeroController never asks it to stop moving.
    /// </summary>
    public bool IsInIdle()
    {
        return true;
    }

    public void StartIdle()
    {
    }

    public void StartMovement(bool isUp) 
    {
    }
}
