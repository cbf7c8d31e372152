// Stand-in for Unity UI and its event system, and for TextMesh Pro's UI text: selection, submit/cancel/pointer events sent to
// the handlers of an object, selectables and buttons. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }

    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }

    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }

    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }

    public interface ICancelHandler : IEventSystemHandler { void OnCancel(BaseEventData eventData); }

    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }

    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }

    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public class BaseEventData
    {
        /// <summary>
        /// The event system is not kept; Unity's BaseEventData gives it, with the current input
        /// module and the selected object.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }

        protected virtual void OnEnable() { }

        protected virtual void OnDisable() { }
    }

    public class EventSystem : UIBehaviour
    {
        private GameObject selected;
        private bool selecting;

        public static EventSystem current { get; set; }

        public bool sendNavigationEvents = true;

        /// <summary>
        /// Only stored here; Unity's input module selects this object when it activates with
        /// nothing selected, which does not happen in this stub.
        /// </summary>
        public GameObject firstSelectedGameObject;

        public GameObject currentSelectedGameObject { get { return selected; } }

        /// <summary>Sends OnDeselect to the old object and OnSelect to the new one; nothing when unchanged.</summary>
        public void SetSelectedGameObject(GameObject selection)
        {
            if (selecting)
            {
                Debug.LogError("Attempting to select " + selection + " while already selecting an object.");
                return;
            }
            if (selection == selected)
            {
                return;
            }
            selecting = true;
            var data = new BaseEventData(this);
            Execute<IDeselectHandler>(selected, h => h.OnDeselect(data));
            selected = selection;
            Execute<ISelectHandler>(selected, h => h.OnSelect(data));
            selecting = false;
        }

        protected override void OnEnable()
        {
            if (current == null)
            {
                current = this;
            }
        }

        protected override void OnDisable()
        {
            if (current == this)
            {
                current = null;
            }
        }

        protected virtual void Update()
        {
            if (current != this)
            {
                return;
            }
            var module = GetComponent<BaseInputModule>();
            if (module != null && module.isActiveAndEnabled)
            {
                module.Process();
            }
        }

        /// <summary>Calls the handler on each active and enabled component of the object that implements it.</summary>
        public static void Execute<T>(GameObject target, Action<T> call) where T : IEventSystemHandler
        {
            if (target == null)
            {
                return;
            }
            foreach (T handler in target.GetComponents<T>())
            {
                var behaviour = handler as Behaviour;
                if (behaviour == null || behaviour.isActiveAndEnabled)
                {
                    call(handler);
                }
            }
        }
    }

    public abstract class BaseInputModule : UIBehaviour
    {
        protected EventSystem eventSystem { get { return GetComponent<EventSystem>(); } }

        public abstract void Process();
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;

    public class Selectable : UIBehaviour, ISelectHandler, IDeselectHandler, IPointerEnterHandler, IPointerExitHandler
    {
        /// <summary>The enabled selectables, in the order they were enabled.</summary>
        public static List<Selectable> allSelectables = new List<Selectable>();

        [SerializeField]
        private bool m_Interactable = true;

        public bool interactable
        {
            get { return m_Interactable; }
            // Setting false only stores the value; Unity's setter also clears the selection when
            // this object is the selected one.
            set { m_Interactable = value; }
        }

        /// <summary>False when this or a CanvasGroup above it is not interactable.</summary>
        public bool IsInteractable()
        {
            // Every CanvasGroup up to the root counts here; Unity stops at a group whose
            // ignoreParentGroups is set.
            for (Transform t = transform; t != null; t = t.parent)
            {
                var group = t.GetComponent<CanvasGroup>();
                if (group != null && !group.interactable)
                {
                    return false;
                }
            }
            return m_Interactable;
        }

        protected override void OnEnable()
        {
            allSelectables.Add(this);
        }

        protected override void OnDisable()
        {
            allSelectables.Remove(this);
        }

        public virtual void Select()
        {
            if (EventSystem.current != null)
            {
                EventSystem.current.SetSelectedGameObject(gameObject);
            }
        }

        public virtual void OnPointerEnter(PointerEventData eventData) { }

        public virtual void OnPointerExit(PointerEventData eventData) { }

        public virtual void OnSelect(BaseEventData eventData) { }

        public virtual void OnDeselect(BaseEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public virtual void OnPointerClick(PointerEventData eventData) { }

        /// <summary>
        /// Submit and click do nothing here; Unity's Button invokes its onClick event, which this
        /// class lacks.
        /// </summary>
        public virtual void OnSubmit(BaseEventData eventData) { }
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
}

namespace TMPro
{
    /// <summary>Stand-in for TextMesh Pro's UI text: it only holds the text.</summary>
    public class TextMeshProUGUI : UnityEngine.MonoBehaviour
    {
        public string text = string.Empty;
    }
}
