/*
 * Passes the exit of any animator state using this behaviour to the subscribers of a static event,
 * along with the exited state's info.
 */
using UnityEngine;

public class AnimatorManager : StateMachineBehaviour
{
    public delegate void DoneAnimation(AnimatorStateInfo stateinfo);
    public static event DoneAnimation onDoneAnimation;

    public static void TriggerDoneAnimationEvent(AnimatorStateInfo stateinfo)
    {
        // Skips the call when nothing has subscribed.
        if (onDoneAnimation != null)
        {
            onDoneAnimation(stateinfo);
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateExit(animator, stateInfo, layerIndex);
        TriggerDoneAnimationEvent(stateInfo);
    }
}
