using rg;
using UnityEngine;

/// <summary>
/// Keeps the tutorial's steps in GameData.tutorialSteps (saved). Until TutorialStep.Finished is
/// registered every level starts as the tutorial level; winning that level finishes the tutorial.
/// </summary>
public class TutorialManager : MonoBehaviour
{
    public static TutorialManager Instance { get; private set; }

    [SerializeField]
    private int m_TutorialLevelId = 0;

    [SerializeField]
    private bool m_HasCounter = false;

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }

    public bool IsStepCompleted(TutorialStep step)
    {
        return GameData.Get().tutorialSteps.Contains(step);
    }

    /// <summary>
    /// Records the step once and saves it. Each registration is reported to analytics, except
    /// repeats of a one-time step.
    /// </summary>
    public void RegisterStep(TutorialStep step, bool stepOneTime)
    {
        if (!IsStepCompleted(step))
        {
            GameData.Get().tutorialSteps.Add(step);
            GameData.Get().Save();
        }
        else if (stepOneTime)
        {
            return;
        }

        GameAnalytics.Instance.TrackCurrentTutorialStep(step);
    }

    /// <summary>
    /// The level the tutorial plays.
    /// </summary>
    public int GetLevelIdForCurrentStep()
    {
        return m_TutorialLevelId;
    }

    /// <summary>
    /// Whether the tutorial level shows the moves counter.
    /// </summary>
    public bool HasCounter()
    {
        return m_HasCounter;
    }

    /// <summary>
    /// Called when the board's shuffle finishes. While the tutorial is not passed, it is reported
    /// as started (once) and the level's win is watched to finish it.
    /// </summary>
    public void ResolveTutorial()
    {
        GameData data = GameData.Get();
        if (data.IsTutorialPassed)
            return;

        if (!data.isTutorialStarted)
        {
            data.isTutorialStarted = true;
            data.Save();
            GameAnalytics.Instance.TrackTutorStart();
        }

        GameGrid.Instance.OnEventComplete -= OnGridEvent;
        GameGrid.Instance.OnEventComplete += OnGridEvent;
    }

    private void OnGridEvent(GameGrid.EventType eventType)
    {
        if (eventType != GameGrid.EventType.GAME_FINISH || GameData.Get().IsTutorialPassed)
            return;

        RegisterStep(TutorialStep.Finished, stepOneTime: true);
        GameAnalytics.Instance.TrackTutorFinish(false);
    }
}
