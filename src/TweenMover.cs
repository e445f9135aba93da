using UnityEngine;

/// <summary>
/// Runs one MoveTo tween of TweenManager on its object, frame by frame.
/// </summary>
public class TweenMover : MonoBehaviour
{
    private const float backOvershoot = 1.70158f;

    private Vector3 from;
    private Vector3 to;
    private float time;
    private float delay;
    private float elapsed;
    private bool started;
    private iTween.EaseType easeType;
    private bool isLocal;
    private string onComplete;
    private GameObject onCompleteTarget;
    private string onCompleteParams;

    public void Move(Vector3 target, float time, iTween.EaseType easeType, bool isLocal, string onComplete, GameObject onCompleteTarget, float delay, string onCompleteParams)
    {
        to = target;
        this.time = time;
        this.easeType = easeType;
        this.isLocal = isLocal;
        this.onComplete = onComplete;
        this.onCompleteTarget = onCompleteTarget;
        this.delay = delay;
        this.onCompleteParams = onCompleteParams;
        elapsed = 0;
        started = false;
        enabled = true;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        if (elapsed < delay)
            return;
        // The start is taken when the delay is over, so a delayed tween starts from where the object is then.
        if (!started)
        {
            from = isLocal ? transform.localPosition : transform.position;
            started = true;
        }
        float t = time > 0 ? Mathf.Clamp01((elapsed - delay) / time) : 1f;
        Vector3 position = Vector3.LerpUnclamped(from, to, Ease(t));
        if (isLocal)
            transform.localPosition = position;
        else
            transform.position = position;

        if (t >= 1f)
        {
            enabled = false;
            if (!string.IsNullOrEmpty(onComplete))
            {
                if (string.IsNullOrEmpty(onCompleteParams))
                    onCompleteTarget.SendMessage(onComplete);
                else
                    onCompleteTarget.SendMessage(onComplete, onCompleteParams);
            }
        }
    }

    /// <summary>
    /// The eased fraction of the way at time fraction t; curves not listed run linear.
    /// </summary>
    private float Ease(float t)
    {
        switch (easeType)
        {
            case iTween.EaseType.easeInOutSine:
                return -0.5f * (Mathf.Cos(Mathf.PI * t) - 1f);
            case iTween.EaseType.easeOutExpo:
                return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
            case iTween.EaseType.easeInBack:
                return t * t * ((backOvershoot + 1f) * t - backOvershoot);
            default:
                return t;
        }
    }
}
