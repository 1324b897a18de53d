using DG.Tweening;

/// <summary>
/// Calls an action after a delay, as a tween that can be killed before it fires.
/// </summary>
public class DelayedCall
{
    /// <summary>
    /// The tween that waits; killing it cancels the calls still to come.
    /// </summary>
    public Tween Tween;

    /// <summary>
    /// Calls the action times times, each after the delay in milliseconds. With ignoreTimeScale
    /// the delay runs on unscaled time.
    /// </summary>
    public DelayedCall(int delayMilliseconds, System.Action action, int times, bool ignoreTimeScale)
    {
        Sequence calls = DOTween.Sequence();
        for (int i = 0; i < times; i++)
        {
            calls.Append(DOTween.Sequence().SetDelay(delayMilliseconds / 1000f).OnComplete(() =>
            {
                if (action != null)
                {
                    action();
                }
            }));
        }
        Tween = calls.SetUpdate(ignoreTimeScale);
    }
}
