using UnityEngine;

/// <summary>
/// Counts up to a duration on its own GameObject, reporting progress each frame and calling back at
/// the end; it can repeat or destroy itself when done.
/// </summary>
public class Timer : MonoBehaviour {

    private float duration;
    private float elapsed;
    private bool timing;
    private bool ignoreTimeScale;
    private bool repeat;
    private bool destroyWhenDone;
    private CompleteEvent onComplete;
    private UpdateEvent onProgress;

    public static Timer createTimer(string name) {
        GameObject go = new GameObject(name);
        return go.AddComponent<Timer>();
    }

    public void startTiming(float duration, CompleteEvent onComplete, UpdateEvent onProgress, bool ignoreTimeScale, bool repeat, bool destroyWhenDone) {
        this.duration = duration;
        this.onComplete = onComplete;
        this.onProgress = onProgress;
        this.ignoreTimeScale = ignoreTimeScale;
        this.repeat = repeat;
        this.destroyWhenDone = destroyWhenDone;
        elapsed = 0;
        timing = true;
    }

    void Update () {
        if (!timing) return;

        elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (onProgress != null)
            onProgress(Mathf.Clamp01(elapsed / duration));

        if (elapsed < duration) return;

        if (onComplete != null)
            onComplete();

        if (repeat) {
            elapsed = 0;
        } else {
            timing = false;
            if (destroyWhenDone)
                Destroy(gameObject);
        }
    }
}
