// Stand-in for UnityEngine.EventSystems.EventSystem (Unity UI package): the current event system, the selected object and a plain input module.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_Enabled = new List<EventSystem>();
        private static EventSystem s_Default;

        private GameObject m_CurrentSelected;
        private bool m_SelectionGuard;
        private int m_LastStep;

        /// <summary>The last enabled EventSystem; if there is none, one made on demand that lasts across scenes.</summary>
        public static EventSystem current
        {
            get
            {
                for (int i = s_Enabled.Count - 1; i >= 0; i--)
                {
                    if (s_Enabled[i] == null) s_Enabled.RemoveAt(i);
                    else return s_Enabled[i];
                }
                if (s_Default == null)
                {
                    var go = new GameObject("EventSystem");
                    DontDestroyOnLoad(go);
                    s_Default = go.AddComponent<EventSystem>();
                }
                return s_Default;
            }
        }

        public GameObject currentSelectedGameObject
        {
            get { return m_CurrentSelected; }
        }

        public bool alreadySelecting
        {
            get { return m_SelectionGuard; }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            s_Enabled.Remove(this);
            s_Enabled.Add(this);
        }

        protected override void OnDisable()
        {
            s_Enabled.Remove(this);
            base.OnDisable();
        }

        /// <summary>
        /// The input module's part: the Vertical and Horizontal axes move the selection to the next
        /// or previous interactable Selectable beside it, and Submit presses the selected object.
        /// </summary>
        private void Update()
        {
            float move = Input.GetAxisRaw("Vertical") != 0f ? -Input.GetAxisRaw("Vertical") : Input.GetAxisRaw("Horizontal");
            int step = Mathf.Abs(move) < 0.5f ? 0 : (int)Mathf.Sign(move);
            if (step != 0 && step != m_LastStep && m_CurrentSelected != null && m_CurrentSelected.transform.parent != null)
            {
                var near = Array.FindAll(m_CurrentSelected.transform.parent.GetComponentsInChildren<UI.Selectable>(), s => s.IsInteractable());
                int index = Array.FindIndex(near, s => s.gameObject == m_CurrentSelected) + step;
                if (index >= 0 && index < near.Length) near[index].Select();
            }
            m_LastStep = step;
            if (Input.GetButtonDown("Submit"))
            {
                Execute<ISubmitHandler>(m_CurrentSelected, h => h.OnSubmit(new BaseEventData(this)));
            }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, new BaseEventData(this));
        }

        /// <summary>Deselects the old object (IDeselectHandler), then selects the new one (ISelectHandler).</summary>
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_SelectionGuard)
            {
                Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
                return;
            }
            m_SelectionGuard = true;
            try
            {
                if (selected == m_CurrentSelected) return;
                Execute<IDeselectHandler>(m_CurrentSelected, h => h.OnDeselect(pointer));
                m_CurrentSelected = selected;
                Execute<ISelectHandler>(m_CurrentSelected, h => h.OnSelect(pointer));
            }
            finally
            {
                m_SelectionGuard = false;
            }
        }

        /// <summary>Calls the handler on each active and enabled component of go that implements it.</summary>
        internal static void Execute<T>(GameObject go, Action<T> call) where T : class, IEventSystemHandler
        {
            if (go == null) return;
            foreach (T handler in go.GetComponents<T>())
            {
                var behaviour = handler as Behaviour;
                if (behaviour != null && !behaviour.isActiveAndEnabled) continue;
                call(handler);
            }
        }
    }
}
