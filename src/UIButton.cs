/*
 * Extends the UGUI Button so each submit, cancel, select, deselect, pointer click and disable is
 * raised twice: first on the button's own event, then on a static event shared by all buttons.
 * Hovering with the pointer selects the button, keeping mouse and pad navigation on one selection.
 * A click goes into the same Submit as the submit action, but only while navigation is on and the
 * button is interactable. Disabling a selected button clears the event system's selection.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIButton : Button, ICancelHandler
{
    public delegate void UIButtonHandler(UIButton button);

    /// <summary>
    /// Set on pointer enter; cleared on exit, enable and disable.
    /// </summary>
    private bool isMouseOver;

    [SerializeField]
    private CanvasGroup canvasGroup;

    public bool PlaySound = true;

    public bool IsMouseOver
    {
        get
        {
            return this.isMouseOver;
        }
    }

    public CanvasGroup CanvasGroup
    {
        get
        {
            return this.canvasGroup;
        }
    }

    public RectTransform RectTransform { get; private set; }

    public event UIButtonHandler SubmitEvent;

    public event UIButtonHandler CancelEvent;

    public event UIButtonHandler SelectEvent;

    public event UIButtonHandler DeselectEvent;

    public event UIButtonHandler PointerClickEvent;

    public event UIButtonHandler DisableEvent;

    public static event UIButtonHandler SubmitStaticEvent;

    public static event UIButtonHandler CancelStaticEvent;

    public static event UIButtonHandler SelectStaticEvent;

    public static event UIButtonHandler DeselectStaticEvent;

    public static event UIButtonHandler PointerClickStaticEvent;

    public static event UIButtonHandler DisableStaticEvent;

    protected override void Awake()
    {
        base.Awake();
        if (this.RectTransform == null)
        {
            // Null if the transform is not a RectTransform.
            this.RectTransform = base.transform as RectTransform;
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        this.isMouseOver = false;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        this.isMouseOver = false;
        // Drops the selection so navigation does not stay on a hidden button.
        if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject == base.gameObject)
        {
            EventSystem.current.SetSelectedGameObject(null);
        }
        if (this.DisableEvent != null)
        {
            this.DisableEvent(this);
        }
        if (UIButton.DisableStaticEvent != null)
        {
            UIButton.DisableStaticEvent(this);
        }
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
        base.OnPointerEnter(eventData);
        // Hovering selects this button, which raises OnSelect and its events.
        if (EventSystem.current.currentSelectedGameObject != base.gameObject)
        {
            EventSystem.current.SetSelectedGameObject(base.gameObject);
        }
        this.isMouseOver = true;
    }

    public override void OnPointerExit(PointerEventData eventData)
    {
        base.OnPointerExit(eventData);
        this.isMouseOver = false;
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        base.OnPointerClick(eventData);
        // Clicks are ignored while navigation is turned off, such as during an InputDisablerSMB
        // state, matching pad input, and while the button is not interactable.
        if (!EventSystem.current.sendNavigationEvents || !this.IsInteractable())
        {
            return;
        }
        if (this.PointerClickEvent != null)
        {
            this.PointerClickEvent(this);
        }
        if (UIButton.PointerClickStaticEvent != null)
        {
            UIButton.PointerClickStaticEvent(this);
        }
        // A click ends in Submit, so click listeners also see SubmitEvent.
        this.Submit();
    }

    public void OnCancel(BaseEventData eventData)
    {
        // Cancel is raised whether or not the button is interactable.
        this.Cancel();
    }

    public override void OnSubmit(BaseEventData eventData)
    {
        base.OnSubmit(eventData);
        // A non-interactable button does not submit.
        if (this.IsInteractable())
        {
            this.Submit();
        }
    }

    public override void OnSelect(BaseEventData eventData)
    {
        base.OnSelect(eventData);
        if (this.SelectEvent != null)
        {
            this.SelectEvent(this);
        }
        if (UIButton.SelectStaticEvent != null)
        {
            UIButton.SelectStaticEvent(this);
        }
    }

    public override void OnDeselect(BaseEventData eventData)
    {
        base.OnDeselect(eventData);
        if (this.DeselectEvent != null)
        {
            this.DeselectEvent(this);
        }
        if (UIButton.DeselectStaticEvent != null)
        {
            UIButton.DeselectStaticEvent(this);
        }
    }

    /// <summary>
    /// Instance listeners run before static ones; subclasses may override this.
    /// </summary>
    public virtual void Submit()
    {
        if (this.SubmitEvent != null)
        {
            this.SubmitEvent(this);
        }
        if (UIButton.SubmitStaticEvent != null)
        {
            UIButton.SubmitStaticEvent(this);
        }
    }

    public virtual void Cancel()
    {
        if (this.CancelEvent != null)
        {
            this.CancelEvent(this);
        }
        if (UIButton.CancelStaticEvent != null)
        {
            UIButton.CancelStaticEvent(this);
        }
    }

    /// <summary>
    /// With a CanvasGroup, the group's flags change and Button.interactable is left as it is; the
    /// group's interactable flag still feeds IsInteractable.
    /// </summary>
    public virtual void SetInteractable(bool isInteractable)
    {
        if (this.CanvasGroup != null)
        {
            this.CanvasGroup.blocksRaycasts = isInteractable;
            this.CanvasGroup.interactable = isInteractable;
        }
        else
        {
            base.interactable = isInteractable;
        }
    }
}
