using System;
using UnityEngine;

/// <summary>
/// Steps of a panel's show animation, set in the inspector: showing plays them forward and
/// hiding plays them backward, each moving the content to its position and alpha over its duration.
/// </summary>
[Serializable]
public class AnimationConfig
{
    /// <summary>
    /// One step of the animation.
    /// </summary>
    [Serializable]
    public class AnimationStep
    {
        public Vector2 targetLocalPosition;
        public float duration;
        public float alpha;
    }

    public AnimationStep[] animationSteps;
}
