/// <summary>
/// Called by TimerManager when a timer fires, with the time elapsed since it last fired.
/// </summary>
public delegate void TimerEventDelegate(float elapsed);
