// Stand-in for UnityEngine.Animator, AnimatorStateInfo and StateMachineBehaviour: records what is asked, animates nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public List<string> Triggers = new List<string>();

        public void SetTrigger(string name) { Triggers.Add(name); }
    }

    public struct AnimatorStateInfo
    {
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }
}
