/*
 * When the Yes state ends, moves the stage cover, and once the stage is hidden it unsubscribes
 * itself and loads the main menu.
 */
using UnityEngine;

public class UIInGameMenu_YesSMB : StateMachineBehaviour
{
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        GameManager.StageCover.Move();
        StageCover.StageHidden += StageCoverOnStageHidden;
    }

    private void StageCoverOnStageHidden()
    {
        StageCover.StageHidden -= StageCoverOnStageHidden;
        SceneLoader.Instance.LoadMainMenu();
    }
}
