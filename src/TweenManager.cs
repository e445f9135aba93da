using UnityEngine;

/// <summary>
/// Starts tweens on objects; the movement itself is run each frame by a TweenMover on the object.
/// </summary>
public class TweenManager
{
    /// <summary>
    /// Moves go to (x, y, z) over time seconds after delay, eased; then calls onComplete by name on
    /// onCompleteTarget (go when null), with onCompleteParams as argument when given. A new tween
    /// on the same object replaces the running one.
    /// </summary>
    public void MakeTween(MoveTween type, GameObject go, float x, float y, float z, float time, iTween.EaseType easeType, bool isLocal = false, string onComplete = "", GameObject onCompleteTarget = null, float delay = 0, string onCompleteParams = "")
    {
        TweenMover mover = go.GetComponent<TweenMover>();
        if (mover == null)
        {
            mover = go.AddComponent<TweenMover>();
        }
        mover.Move(new Vector3(x, y, z), time, easeType, isLocal, onComplete, onCompleteTarget != null ? onCompleteTarget : go, delay, onCompleteParams);
    }
}
