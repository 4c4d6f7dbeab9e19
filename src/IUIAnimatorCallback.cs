using UnityEngine;

/// <summary>
/// Told when the Animator of a UI element enters a new state.
/// </summary>
public interface IUIAnimatorCallback
{
    void OnAnimationStateChanged(AnimatorStateInfo newState);
}
