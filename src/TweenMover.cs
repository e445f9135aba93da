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
    private float elapsed;
    private iTween.EaseType easeType;

    public void Move(Vector3 target, float time, iTween.EaseType easeType)
    {
        from = transform.position;
        to = target;
        this.time = time;
        this.easeType = easeType;
        elapsed = 0;
        enabled = true;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        float t = time > 0 ? Mathf.Clamp01(elapsed / time) : 1f;
        transform.position = Vector3.LerpUnclamped(from, to, Ease(t));
        if (t >= 1f)
        {
            enabled = false;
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
