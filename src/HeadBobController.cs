/*
 * Bobs its transform while the player walks: up and down twice per stride and a little from side
 * to side once per stride. When the player stands still it settles back to its resting place.
 */
using UnityEngine;

public class HeadBobController : MonoBehaviour {

	public enum PlayerState
	{
		Idle,
		Walking
	}

	public PlayerState _PlayerState;

	// Strides per second.
	public float bobFrequency = 1f;
	public float verticalAmount = 0.05f;
	public float horizontalAmount = 0.025f;
	public float settleSpeed = 5f;

	private Vector3 restPosition;
	private float strideTime;

	void Start ()
	{
		restPosition = transform.localPosition;
	}

	void Update ()
	{
		if(_PlayerState == PlayerState.Walking)
		{
			strideTime += Time.deltaTime * bobFrequency;

			float phase = strideTime * 2f * Mathf.PI;
			Vector3 offset = new Vector3(Mathf.Sin(phase) * horizontalAmount, Mathf.Abs(Mathf.Sin(phase)) * verticalAmount, 0f);
			transform.localPosition = restPosition + offset;
			return;
		}

		strideTime = 0f;
		transform.localPosition = Vector3.MoveTowards(transform.localPosition, restPosition, settleSpeed * verticalAmount * Time.deltaTime);
	}
}
