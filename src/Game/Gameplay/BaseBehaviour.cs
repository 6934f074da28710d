/*
 * Base MonoBehaviour that forwards Unity's Start and Update calls to the overridable OnStart and
 * OnUpdate hooks. It also wraps the transform's position and forward and the GameObject's active
 * state.
 */
using UnityEngine;

namespace Game.Gameplay
{
	public abstract class BaseBehaviour : MonoBehaviour
	{
		public Vector3 Position
		{
			get
			{
				return transform.position;
			}

			set
			{
				transform.position = value;
			}
		}

		public Vector3 Forward
		{
			get
			{
				return transform.forward;
			}
		}

		protected virtual void OnStart()
		{
			
		}

		protected virtual void OnUpdate()
		{
			
		}

		public void SetActive(bool isActive)
		{
			gameObject.SetActive(isActive);
		}

		private void Start()
		{
			OnStart();
		}
		
		private void Update()
		{
			OnUpdate();
		}
	}
}
