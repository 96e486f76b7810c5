/*
 * Animator state hook. A state flagged openAnimation reports the window open to DialogWindow on
 * entry, and an unflagged state reports it closed on exit.
 */
using UnityEngine;
using Elronex.Core.Helpers;

public class DialogWindowStateMachine : StateMachineBehaviour
{
    [SerializeField] private bool openAnimation;
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (!openAnimation)
        {
            Singleton<DialogWindow>.Instance.WindowStatClose();
        }
    }

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (openAnimation)
        {
            Singleton<DialogWindow>.Instance.WindowStateOpen();
        }
    }
}
