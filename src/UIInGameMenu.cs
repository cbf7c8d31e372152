/*
 * Drives the pause menu's animator: Yes submits fire the Yes trigger, while No submits and cancel
 * on either button fire No. While the menu is closed, releasing Menu on the system player or on
 * any of players 0 to 3 fires Open. IsClosed is set by the closed-state behaviour on the animator.
 */
using Rewired;
using UnityEngine;

public class UIInGameMenu : MonoBehaviour
{
    [SerializeField]
    protected Animator animator;

    [SerializeField]
    protected UIButton yesButton;

    [SerializeField]
    protected UIButton noButton;

    protected Player inputPlayer0;

    protected Player inputPlayer1;

    protected Player inputPlayer2;

    protected Player inputPlayer3;

    public bool IsClosed;

    protected void Start()
    {
        yesButton.SubmitEvent += YesOnSubmit;
        yesButton.CancelEvent += NoOnSubmit;
        noButton.SubmitEvent += NoOnSubmit;
        noButton.CancelEvent += NoOnSubmit;
        inputPlayer0 = ReInput.players.GetPlayer(0);
        inputPlayer1 = ReInput.players.GetPlayer(1);
        inputPlayer2 = ReInput.players.GetPlayer(2);
        inputPlayer3 = ReInput.players.GetPlayer(3);
    }

    protected void Update()
    {
        if (IsClosed && (ReInput.players.SystemPlayer.GetButtonUp("Menu") || inputPlayer0.GetButtonUp("Menu") || inputPlayer1.GetButtonUp("Menu") || inputPlayer2.GetButtonUp("Menu") || inputPlayer3.GetButtonUp("Menu")))
        {
            animator.SetTrigger("Open");
        }
    }

    private void NoOnSubmit(UIButton button)
    {
        animator.SetTrigger("No");
    }

    private void YesOnSubmit(UIButton button)
    {
        animator.SetTrigger("Yes");
    }
}
