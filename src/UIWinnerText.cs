/*
 * Shows the match result once at Start. It scans every player score from GameManager and writes
 * either the winner's name plus VictoryText or TiedText into a TextMeshPro label. Each frame it
 * reselects its button. Submitting moves the stage cover, and once StageCover reports the stage
 * hidden, the main menu loads through SceneLoader.
 */
using FullInspector;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIWinnerText : BaseBehavior
{
  [SerializeField]
  protected TextMeshProUGUI text;
  [SerializeField]
  protected UIButton button;

  public Dictionary<int, string> PlayerNamesByID = new Dictionary<int, string>();
  public string TiedText = "Tied!";
  public string VictoryText = " wins!";


  protected void Reset()
  {
    text = GetComponent<TextMeshProUGUI>();
    button = GetComponent<UIButton>();
  }

  protected void Start()
  {
    // Find player ID(s) with highest score
    int winnerPlayerId = -1;
    int highestScore = -1;
    for (int i = 0; i < GameManager.PlayersCount; i++)
    {
      int playerScore = GameManager.GetPlayerScore(i);
      if (playerScore > highestScore)
      {
        highestScore = playerScore;
        winnerPlayerId = i;
      }
      else if (playerScore == highestScore)
      {
        // Equalling the current highest resets the winner to -1, but a later strictly higher score
        // still picks one winner. For scores 3,5,5 the result is a tie, while 5,5,7 gives player
        // 2; zero players also ends as a tie.
        winnerPlayerId = -1;
      }
    }

    if (winnerPlayerId < 0)
    {
      text.text = TiedText;
    }
    else
    {
      string winnerPlayerName;
      if (!PlayerNamesByID.TryGetValue(winnerPlayerId, out winnerPlayerName))
      {
        // A winner ID without a name entry still produces text instead of failing.
        winnerPlayerName = "ERROR";
      }
      text.text = winnerPlayerName + VictoryText;
    }


    button.SubmitEvent += OnSubmit;
  }

  protected void Update()
  {
    // Makes sure there is always a selection and it is restored if it happens to be lost.
    // Can't use the soft selection loss system with not-explicitly-created buttons.
    if (EventSystem.current.currentSelectedGameObject != button.gameObject)
    {
      button.Select();
    }
  }

  protected void OnDestroy()
  {
    button.SubmitEvent -= OnSubmit;
  }


  void OnSubmit(UIButton button)
  {
    GameManager.StageCover.Move();
    // The handler unsubscribes itself on the first hidden event, so one submit loads the menu
    // once.
    StageCover.StageHidden += StageCoverOnStageHidden;
  }

  void StageCoverOnStageHidden()
  {
    StageCover.StageHidden -= StageCoverOnStageHidden;
    SceneLoader.Instance.LoadMainMenu();
  }
}
