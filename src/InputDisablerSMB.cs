/*
 * Turns off UI navigation events while the animator is in this state and turns them back on when
 * the state exits.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class InputDisablerSMB : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        EventSystem.current.sendNavigationEvents = false;
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        EventSystem.current.sendNavigationEvents = true;
    }
}
