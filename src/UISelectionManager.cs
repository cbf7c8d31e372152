using Rewired.Integration.UnityUI;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Keeps some object selected for controller navigation; only one instance survives, later copies
/// destroy themselves in Awake.
/// </summary>
public class UISelectionManager : MonoBehaviour
{
  [SerializeField]
  RewiredStandaloneInputModule inputModule = null;

  bool waitSelectionActivation;
  GameObject currentSelectedGameObject;
  GameObject previousSelectedGameObject;
  Rewired.Player inputPlayer;

  public static event Action Updated;

  public static UISelectionManager Instance { get; private set; }
  public bool CurrentSelectionExists
  {
    get
    {
      return EventSystem.current != null && EventSystem.current.currentSelectedGameObject != null;
    }
  }
  public bool CurrentSelectionIsActive
  {
    get
    {
      return CurrentSelectionExists && EventSystem.current.currentSelectedGameObject.activeInHierarchy;
    }
  }

  void Reset()
  {
    inputModule = GetComponent<RewiredStandaloneInputModule>();
  }


  /// <summary>
  /// The loop is started once here and runs for the object's lifetime, waiting out frames with no
  /// EventSystem.
  /// </summary>
  void Awake()
  {
    if (Instance != null && Instance != this)
    {
      this.Destroy();
      return;
    }

    Instance = this;
    inputPlayer = Rewired.ReInput.players.GetSystemPlayer();
    StartCoroutine(PreventSelectionLossCoroutine());
  }

  void Update()
  {
    // Tracks the last two distinct selections so the coroutine can fall back to the one before a
    // loss.
    if (EventSystem.current != null && currentSelectedGameObject != EventSystem.current.currentSelectedGameObject)
    {
      previousSelectedGameObject = currentSelectedGameObject;
      currentSelectedGameObject = EventSystem.current.currentSelectedGameObject;
    }

    if (Updated != null)
    {
      Updated();
    }
  }

  IEnumerator PreventSelectionLossCoroutine()
  {
    while (true)
    {
      while (EventSystem.current == null)
      {
        yield return null;
      }

      // A selection that exists but is inactive is not replaced; it is flagged and re-applied once
      // it becomes active again.
      if (CurrentSelectionExists && !CurrentSelectionIsActive)
      {
        waitSelectionActivation = true;
      }
      else if (!CurrentSelectionExists && EventSystem.current.sendNavigationEvents)
      {
        // Wait for safety in case another script is waiting for this happen first
        yield return null;

        //If skipping multiple frames, some condition may have changed
        if (!CurrentSelectionExists && EventSystem.current.sendNavigationEvents)
        {
          // Old selected object is exists still active, re-select it
          if (previousSelectedGameObject != null && previousSelectedGameObject.activeInHierarchy)
          {
            EventSystem.current.SetSelectedGameObject(previousSelectedGameObject);
          }
          // Extremely rare thing of first selected not having a gameobject causing no selection, simply set that
          else if (EventSystem.current.firstSelectedGameObject != null && EventSystem.current.firstSelectedGameObject.activeInHierarchy)
          {
            EventSystem.current.SetSelectedGameObject(EventSystem.current.firstSelectedGameObject);
          }
          // Select first active selectable
          else
          {
            // Takes the first active selectable in the global list, so which item gets picked
            // depends on that list's order.
            for (int i = 0; i < Selectable.allSelectables.Count; i++)
            {
              Selectable selectable = Selectable.allSelectables[i];
              if (selectable != null && selectable.gameObject.activeInHierarchy)
              {
                EventSystem.current.SetSelectedGameObject(selectable.gameObject);
                break;
              }
            }
          }
        }
      }

      // Sometimes after all setting selectable inactive, old selected block activation,
      // wait for that and reset selection manually
      if (waitSelectionActivation && CurrentSelectionExists && CurrentSelectionIsActive)
      {
        //Reset previous selection to normal highlighted state
        EventSystem.current.SetSelectedGameObject(null);
        // Clearing first and then setting again forces the reactivated object back through its
        // highlight transition.
        EventSystem.current.SetSelectedGameObject(currentSelectedGameObject);

        waitSelectionActivation = false;
      }

      yield return null;
    }
  }
}
