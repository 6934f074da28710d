/*
 * When a collider belonging to an Enemy enters this trigger, asks the assigned object to interact
 * with that enemy, provided it allows AI use and is not finished.
 */
namespace Game.Gameplay.AI {

  using System.Collections;
  using UnityEngine;

  [RequireComponent(typeof(Collider))]
  public class AIInteractiveObjectActivator : BaseBehaviour {

    [SerializeField]
    private InteractiveObject m_InteractiveObject;

    private void OnTriggerEnter(Collider other) {
      if (m_InteractiveObject == null) {
        return;
      }

      if (!m_InteractiveObject.IsUsableByAI) {
        return;
      }

      if (m_InteractiveObject.IsFinished) {
        return;
      }

      var enemy = other.gameObject.GetComponentInParent<Enemy>();
      if (enemy == null) {
        return;
      }

      if (!m_InteractiveObject.Interact(enemy)) {
        return;
      }

      // Only an interaction that returns true halts the enemy, and only for half a second.
      StartCoroutine(WaitForAnimation_Coroutine(enemy));
    }

    private IEnumerator WaitForAnimation_Coroutine(Enemy enemy) {
      enemy.Stop();
      yield return new WaitForSeconds(0.5f);
      enemy.Resume();
    }
  }
}
