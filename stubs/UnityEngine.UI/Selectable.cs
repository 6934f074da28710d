// Stand-in for UnityEngine.UI.Selectable (Unity UI package): interactable state, selection through EventSystem.current, pointer down selects.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Walks every enabled CanvasGroup to the root, unlike Unity, which stops at a group with
    /// ignoreParentGroups set and checks the groups when they change.
    /// </summary>
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, ISelectHandler, IDeselectHandler
    {
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private Graphic m_TargetGraphic;

        public Graphic targetGraphic
        {
            get { return m_TargetGraphic; }
            set { m_TargetGraphic = value; }
        }

        public bool interactable
        {
            get { return m_Interactable; }
            set
            {
                if (m_Interactable == value) return;
                m_Interactable = value;
                // EventSystem.current is not checked for null here, unlike Unity, which skips the
                // deselect when there is no event system.
                if (!value && EventSystem.current.currentSelectedGameObject == gameObject)
                {
                    EventSystem.current.SetSelectedGameObject(null);
                }
            }
        }

        protected override void Awake()
        {
            base.Awake();
            if (m_TargetGraphic == null) m_TargetGraphic = GetComponent<Graphic>();
        }

        /// <summary>Interactable, and no CanvasGroup above (or on) this object turns interaction off.</summary>
        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
                {
                    if (group.enabled && !group.interactable) return false;
                }
            }
            return true;
        }

        public virtual void Select()
        {
            EventSystem system = EventSystem.current;
            if (system.alreadySelecting) return;
            system.SetSelectedGameObject(gameObject);
        }

        /// <summary>
        /// Empty here, unlike Unity, which records the selection and updates the visual transition.
        /// </summary>
        public virtual void OnSelect(BaseEventData eventData)
        {
        }

        public virtual void OnDeselect(BaseEventData eventData)
        {
        }

        /// <summary>
        /// Selects on any pointer button, unlike Unity, which reacts only to the left button.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (IsInteractable()) EventSystem.current.SetSelectedGameObject(gameObject, eventData);
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
        }

        protected override void OnDisable()
        {
            base.OnDisable();
        }
    }
}
