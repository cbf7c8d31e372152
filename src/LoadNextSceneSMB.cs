/*
 * Asks SceneLoader to load the next scene as soon as its animator state is entered.
 */
using UnityEngine;

public class LoadNextSceneSMB : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        SceneLoader.Instance.LoadNextScene();
    }
}
