/*
 * Wires the main menu buttons to animator triggers and to the player-count choice. Play and
 * Credits fire their triggers, Quit exits, and each player-count button starts a new session. Back
 * buttons, and cancel on the count buttons, fire Back. MainMenuStart is raised at the end of
 * Start, after every handler is attached.
 */
using System;
using UnityEngine;

public class UIMainMenu : MonoBehaviour
{
    [SerializeField]
    protected Animator animator;

    [SerializeField]
    protected UIButton playButton;

    [SerializeField]
    protected UIButton creditsButton;

    [SerializeField]
    protected UIButton quitButton;

    [SerializeField]
    protected UIButton twoPlayersButton;

    [SerializeField]
    protected UIButton threePlayersButton;

    [SerializeField]
    protected UIButton fourPlayersButton;

    [SerializeField]
    protected UIButton backFromPlayMenuButton;

    [SerializeField]
    protected UIButton backFromCreditsButton;

    /// <summary>
    /// Copied into GameManager.ScoreToReach when a player count is chosen.
    /// </summary>
    public int ScoreToReach = 10;

    protected void Start()
    {
        playButton.SubmitEvent += PlayButtonOnSubmit;
        creditsButton.SubmitEvent += CreditsButtonOnSubmit;
        quitButton.SubmitEvent += QuitButtonOnSubmit;
        twoPlayersButton.SubmitEvent += TwoPlayersButtonOnSubmit;
        twoPlayersButton.CancelEvent += BackToMainMenuOnSubmit;
        threePlayersButton.SubmitEvent += ThreePlayersButtonOnSubmit;
        threePlayersButton.CancelEvent += BackToMainMenuOnSubmit;
        fourPlayersButton.SubmitEvent += FourPlayersButtonOnSubmit;
        fourPlayersButton.CancelEvent += BackToMainMenuOnSubmit;
        backFromPlayMenuButton.SubmitEvent += BackToMainMenuOnSubmit;
        backFromPlayMenuButton.CancelEvent += BackToMainMenuOnSubmit;
        backFromCreditsButton.SubmitEvent += BackToMainMenuOnSubmit;
        backFromCreditsButton.CancelEvent += BackToMainMenuOnSubmit;
        if (MainMenuStart != null)
        {
            MainMenuStart();
        }
    }

    public static event Action MainMenuStart;

    private void PlayButtonOnSubmit(UIButton button)
    {
        animator.SetTrigger("Play");
    }

    private void CreditsButtonOnSubmit(UIButton button)
    {
        animator.SetTrigger("Credits");
    }

    private void QuitButtonOnSubmit(UIButton button)
    {
        Application.Quit();
    }

    private void TwoPlayersButtonOnSubmit(UIButton button)
    {
        SetPlayersCount(2);
    }

    private void ThreePlayersButtonOnSubmit(UIButton button)
    {
        SetPlayersCount(3);
    }

    private void FourPlayersButtonOnSubmit(UIButton button)
    {
        SetPlayersCount(4);
    }

    private void BackToMainMenuOnSubmit(UIButton button)
    {
        animator.SetTrigger("Back");
    }

    /// <summary>
    /// Resets every session static before firing Play, so scores, the highest score and the match
    /// count start from zero. For example, choosing three players sets PlayersCount to 3 and the
    /// score target to 10 by default.
    /// </summary>
    public void SetPlayersCount(int count)
    {
        GameManager.PlayersCount = count;
        GameManager.ScoreToReach = ScoreToReach;
        GameManager.PlayedMatchesCount = 0;
        GameManager.HighestScore = 0;
        GameManager.ResetPlayerScores();
        animator.SetTrigger("Play");
    }
}
