/*
 * Plays the game's sound effects through MasterAudio by sound group name. Each method fires one
 * named group and forgets it, except two: YouWin keeps its result so YouWinStop can fade that
 * sound out, and ForgetSounds stops the whole mixer.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public static class SFX
{
    /// <summary>
    /// Each string is passed to MasterAudio as a sound group name, so it has to match a group set
    /// up in the scene's MasterAudio exactly, spaces included.
    /// </summary>
    static string cClickMenu = "click in menu",
                  cCross = "cross",
                  cPlayButton = "Play button",
                  cWaterEnemyMoving = "water enemy moving",
                  cEnemyUp = "enemy up",
                  cEnemyBlocked = "enemy block",
                  cIceCrashing = "ice crashing",
                  cYouWin = "you win",
                  cActivateChameleon = "chamelion select",
                  cUseChameleon = "chamelion in action",
                  cActivateDemolish = "demolish select",
                  cUseDemolish = "demolish in action",
                  cUndo = "undo",
                  cUnlockingBooster = "info_newpowerup",
                  cWhaleFountain = "whale_water_jet",
                  cMeteoriteVolcanoAction = "meteorit_volcano",
                  cSpiderAction = "spider",
                  cNewObject = "new object",
                  cBatMoving = "bat",
                  cStarMoving = "star",
                  cUfoMoving = "ufo",
                  cObstacleExpansion = "warning";
  
/// <summary>
/// This is null until YouWin first plays; each YouWin call overwrites it, so YouWinStop fades only
/// the most recent win sound.
/// </summary>
static DarkTonic.MasterAudio.PlaySoundResult youWinResult = null;

static public void ClickMenu()
{
  MasterAudio.PlaySoundAndForget(cClickMenu);
}

static public void Cross()
{
  MasterAudio.PlaySoundAndForget(cCross);
}

static public void PlayButton()
{
  MasterAudio.PlaySoundAndForget(cPlayButton);
}

static public void WaterEnemyMoving()
{
  MasterAudio.PlaySoundAndForget(cWaterEnemyMoving);
}

static public void EnemyUp()
{
  MasterAudio.PlaySoundAndForget(cEnemyUp);
}

static public void EnemyBlocked()
{
  MasterAudio.PlaySoundAndForget(cEnemyBlocked);
}

static public void IceCrashing()
{
  MasterAudio.PlaySoundAndForget(cIceCrashing);
}

static public void YouWin()
{  
  // PlaySound, unlike PlaySoundAndForget, returns a result whose playing variation can be faded
  // later.
  youWinResult = MasterAudio.PlaySound(cYouWin);
}

static public void YouWinStop()
{
  // Calling this before any YouWin does nothing.
  if(youWinResult != null){
    youWinResult.ActingVariation.FadeOutNow();
  }
}

static public void ActivateChameleon()
{
  MasterAudio.PlaySoundAndForget(cActivateChameleon);
}

static public void UseChameleon()
{
  MasterAudio.PlaySoundAndForget(cUseChameleon);
}

static public void ActivateDemolish()
{
  MasterAudio.PlaySoundAndForget(cActivateDemolish);
}

static public void UseDemolish()
{
  MasterAudio.PlaySoundAndForget(cUseDemolish);
}

static public void UseUndo()
{
  MasterAudio.PlaySoundAndForget(cUndo);
}

static public void UnlockingBooster()
{
  MasterAudio.PlaySoundAndForget(cUnlockingBooster);
}

static public void WhaleFountain()
{
  MasterAudio.PlaySoundAndForget(cWhaleFountain);
}

static public void MeteoriteVolcanoAction()
{
  MasterAudio.PlaySoundAndForget(cMeteoriteVolcanoAction);
}

static public void SpiderAction()
{
  MasterAudio.PlaySoundAndForget(cSpiderAction);
}

static public void NewObject()
{
  MasterAudio.PlaySoundAndForget(cNewObject);
}

static public void Moves()
{
  // This group name is written inline rather than in the constant list above.
  MasterAudio.PlaySoundAndForget("Elementix_Moves");
}


static public void BatMoving()
{
  MasterAudio.PlaySoundAndForget(cBatMoving);
}

static public void StarMoving()
{
  MasterAudio.PlaySoundAndForget(cStarMoving);
}

static public void UfoMoving()
{
  MasterAudio.PlaySoundAndForget(cUfoMoving);
}

static public void ObstacleExpansion()
{
  MasterAudio.PlaySoundAndForget(cObstacleExpansion);
}

static public void ForgetSounds()
{
  // Stops the whole MasterAudio mixer rather than a single group.
  MasterAudio.StopMixer();
}

}
