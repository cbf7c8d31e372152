/*
 * On enable, waits on UISelectionManager.Updated until navigation events are on and FirstSelected
 * is active, then selects it once and unsubscribes; if FirstSelected becomes null, it just
 * unsubscribes. This holds the selection back while a state such as InputDisablerSMB has
 * navigation turned off.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIOnEnableSelector : MonoBehaviour
{
    public Selectable FirstSelected;

    protected virtual void OnEnable()
    {
        if (FirstSelected != null)
        {
            UISelectionManager.Updated += SelectFirstRoutine;
        }
    }

    private void SelectFirstRoutine()
    {
        if (FirstSelected == null)
        {
            UISelectionManager.Updated -= SelectFirstRoutine;
        }
        else if (EventSystem.current.sendNavigationEvents && FirstSelected.isActiveAndEnabled)
        {
            if (FirstSelected != null)
            {
                FirstSelected.Select();
            }
            UISelectionManager.Updated -= SelectFirstRoutine;
        }
    }
}
