/*
 * Frontend collects every View and GUIBehaviour under its GameObject when the scene calls
 * ISceneObject.Initialize. Each view gets OnViewClose as its close callback, so any View.Close,
 * whoever calls it, removes that view from m_Opened. Views are looked up among these cached
 * instances by exact runtime type. Show replaces every open view with one view; Push and Pop treat
 * the front of m_Opened as a stack; Close<T> closes one open view. The scene can poll
 * IsReadyForActivation until every view and behaviour reports initialized.
 */
using System.Collections.Generic;
using Game.Gameplay;
using UnityEngine;

namespace Game.GUI
{
   public class Frontend : MonoBehaviour,
      ISceneObject
   {
      [SerializeField]
      private View m_DefaultView;
      private AudioSource m_AudioSource;
      private IScreenController m_ScreenController;
      private List<GUIBehaviour> m_Behaviours = new List<GUIBehaviour>(32);
      private List<View> m_Views = new List<View>(16);
      /// <summary>
      /// Views that are currently open, with index 0 as the top of the Push/Pop stack; entries
      /// leave only through OnViewClose or Deinitialize.
      /// </summary>
      private List<View> m_Opened = new List<View>(8);

      public AudioSource AudioSource
      {
         get
         {
            return m_AudioSource;
         }
      }

      public GameplayDirector GameplayDirector
      {
         get;
         private set;
      }

      public IScene Scene
      {
         get;
         private set;
      }

      bool ISceneObject.IsReadyForActivation
      {
         get
         {
            return GetIsReadyForActivation();
         }
      }

      public List<GUIBehaviour> Behaviours
      {
         get
         {
            return m_Behaviours;
         }
      }

      public EControllerType ControllerType
      {
         get
         {
            return GetControllerType();
         }
      }

      public IScreenController ScreenController
      {
         get
         {
            return m_ScreenController;
         }
      }

      void ISceneObject.Initialize(IScene scene)
      {
         Scene = scene;
         Initialize();
      }

      void ISceneObject.Start(IScene scene)
      {
      }

      public T Show<T>() where T : View {
         View viewToOpen = GetView<T>();
         if (viewToOpen == null) {
            return viewToOpen as T;
         }
         //  close all opened views unless you want to have them stacked for switching like with back traces
         int count = m_Opened.Count;
         // Counts down because each Close removes that view from m_Opened through OnViewClose, and
         // walking backwards keeps the remaining indices valid.
         while (--count >= 0) {
            View view = m_Opened[count];
            view.Close();
         }
         viewToOpen.Show();
         // The closes above have emptied m_Opened, so the new view becomes its only entry.
         m_Opened.Add(viewToOpen);
         return viewToOpen as T;
      }

      public T Push<T>() where T : View {
         View viewToPush = GetView<T>();
         if (viewToPush == null) {
            return default(T);
         }
         viewToPush.Show();
         // Inserted at the front so that Pop closes the most recently pushed view first.
         m_Opened.Insert(0, viewToPush);
         return viewToPush as T;
      }

      public void Pop() {
         if (m_Opened.Count == 0) {
            return;
         }
         View viewToClose = m_Opened[0];
         viewToClose.Close();
         // Close has already dropped the front entry through OnViewClose, so index 0 is the view
         // pushed before it. For example, after Push A and Push B the list is [B, A]; Pop closes
         // B, leaving [A], and shows A again.
         if (m_Opened.Count > 0) {
            m_Opened[0].Show();
         }
      }

      public void Close<T>() where T : View {
         View viewToClose = GetView<T>();
         if (viewToClose == null) {
            return;
         }
         foreach (View view in m_Opened) {
            if (view != viewToClose) {
               continue;
            }
            view.Close();
            // Stops right after Close because the callback removes the view from the list being
            // enumerated, and continuing the foreach would throw.
            break;
         }
      }

      public void CloseAllViews() {
         int count = m_Opened.Count;
         // Walks backwards for the same reason as in Show, since every Close shrinks m_Opened.
         while (--count >= 0) {
            View view = m_Opened[count];
            view.Close();
         }
      }

      /// <summary>
      /// Uses "is", so subclasses of T also count, unlike GetView, which needs the exact type.
      /// </summary>
      public bool IsDisplayed<T>() {
         for (int index = 0; index < m_Opened.SafeCount(); ++index) {
            if (m_Opened[index] is T) {
               return true;
            }
         }
         return false;
      }

      public void ExitGame() {
         Application.Quit();
      }

      private void Start() {
      }

      private void OnViewClose(View view) {
         m_Opened.Remove(view);
      }

      /// <summary>
      /// Views are set up first, which deactivates each one and hooks up its close callback.
      /// Behaviours and the screen controller follow. The default view is shown last and recorded
      /// in m_Opened, so a later Show closes it.
      /// </summary>
      private void Initialize() {
         m_AudioSource = GetComponent<AudioSource>();
         GameplayDirector = FindObjectOfType<GameplayDirector>();
         View[] views = GetComponentsInChildren<View>(true);
         m_Views.AddRange(views);
         for (int index = 0; index < views.Length; ++index) {
            View view = views[index];
            view.Initialize(this, OnViewClose);
         }
         m_Behaviours.AddRange(GetComponentsInChildren<GUIBehaviour>(true));
         for (int index = 0; index < m_Behaviours.Count; ++index) {
            GUIBehaviour behaviour = m_Behaviours[index];
            behaviour.Initialize(this);
         }
         m_ScreenController = GetComponentInChildren<IScreenController>(true);
         m_ScreenController.Initialize(this);
         if (m_DefaultView != null) {
            m_DefaultView.Show();
            m_Opened.Add(m_DefaultView);
         }
      }

      private void Deinitialize() {
         m_Opened.Clear();
         foreach (View view in m_Views) {
            view.Deinitialize();
         }
         foreach (GUIBehaviour behaviour in m_Behaviours) {
            behaviour.Deinitialize();
         }
         m_ScreenController.Deinitialize();
      }

      // gets the cached instance of the view
      private View GetView<T>() where T : View {
         // Compares exact types, so a subclass of T is never returned; the first matching instance
         // wins.
         System.Type typeOfView = typeof(T);
         foreach (View view in m_Views) {
            System.Type type = view.GetType();
            if (typeOfView == type) {
               return view;
            }
         }
         return null;
      }

      /// <summary>
      /// Returns false at the first view or behaviour that is not yet initialized; with no children
      /// at all it returns true.
      /// </summary>
      private bool GetIsReadyForActivation() {
         for (int index = 0; index < m_Behaviours.SafeCount(); ++index) {
            GUIBehaviour behaviour = m_Behaviours[index];
            if (behaviour.IsInitialized == false) {
               return false;
            }
         }
         for (int index = 0; index < m_Views.SafeCount(); ++index) {
            View view = m_Views[index];
            if (view.IsInitialized == false) {
               return false;
            }
         }
         return true;
      }

      private EControllerType GetControllerType() {
         // Falls back to Unknown when no GameplayDirector was found during Initialize.
         return GameplayDirector != null ? GameplayDirector.ControllerType : EControllerType.Unknown;
      }
   }
}
