/*
 * Switches the diver's tweens between an idle clip and a move clip. For each tween in the array it
 * pauses the tween, then plays the tweens with the matching id. A flag records which state was
 * last requested. A null array leaves only the flag changed, and the direction argument of
 * StartMovement is not used.
 */
using UnityEngine;

using DG.Tweening;

public class DiverAnimation:MonoBehaviour, IHeroAnimationController
{
    public DOTweenAnimation[] animationsWithPeriod;

    private bool isInIdle = true;

    public void StartIdle()
    {
        isInIdle = true;
        if( animationsWithPeriod != null )
        {
            for( int i = 0; i < animationsWithPeriod.Length; i++ )
            {
                animationsWithPeriod[i].DOPause();
                animationsWithPeriod[i].DOPlayById( "an_hero_diver_idle" );
            }
        }         
    }

    public void StartMovement( bool isUp )
    {
        isInIdle = false;
        if( animationsWithPeriod != null )
        {
            for( int i = 0; i < animationsWithPeriod.Length; i++ )
            {
                animationsWithPeriod[i].DOPause();
                animationsWithPeriod[i].DOPlayById( "an_hero_diver_move" );
            }
        }
    }

    public bool IsInIdle()
    {
        return isInIdle;
    }
}
