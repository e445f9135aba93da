using UnityEngine;

/// <summary>
/// Starts tweens on objects; the movement itself is run each frame by a TweenMover on the object.
/// </summary>
public class TweenManager
{
    /// <summary>
    /// Moves go to (x, y, z) in world space over time seconds, eased; a new tween on the object replaces its running one.
    /// </summary>
    public void MakeTween(MoveTween type, GameObject go, float x, float y, float z, float time, iTween.EaseType easeType, bool isLocal = false, string onComplete = "", GameObject onCompleteTarget = null, float delay = 0, string onCompleteParams = "")
    {
        TweenMover mover = go.GetComponent<TweenMover>();
        if (mover == null)
        {
            mover = go.AddComponent<TweenMover>();
        }
        mover.Move(new Vector3(x, y, z), time, easeType);
    }
}
