/*
 * Ties pausing to the menu's closed animator state: entering it marks the menu closed and unpauses
 * the game, and leaving it marks the menu open and sets the time scale to zero.
 */
using UnityEngine;

public class UIInGameMenu_ClosedSMB : StateMachineBehaviour
{
    private UIInGameMenu inGameMenu;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (inGameMenu == null)
        {
            // Expects UIInGameMenu on the animator's object; OnStateExit reuses this cached
            // reference.
            inGameMenu = animator.GetComponent<UIInGameMenu>();
        }
        inGameMenu.IsClosed = true;
        GameManager.IsGamePaused = false;
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        inGameMenu.IsClosed = false;
        GameManager.IsGamePaused = true;
    }
}
