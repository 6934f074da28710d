/*
 * Swells the object each frame while its growth factor decays toward 1, then fades its material's
 * alpha and drifts it by moveSpeed.
 */
using UnityEngine;

public class LHSplat : MonoBehaviour
{
	public Vector3 moveSpeed;
	public float fadeSpeed = -1;
	public float splat = 1.2f;

	// Update
	public void Update ()
	{
		if(Mathf.Abs(splat) > 1.01f)
		{
			transform.localScale *= splat;
			// Halves the distance to 1 each frame: 1.2 goes to 1.1, 1.05, 1.025, 1.0125 and then
			// 1.00625, so growth stops after five frames.
			splat -= (splat - 1) * 0.5f;
		} else {
	        // Fade object out over time
	        Color color = this.GetComponent<Renderer>().material.color;
	        color.a += fadeSpeed * Time.deltaTime;
	        this.GetComponent<Renderer>().material.color = color;

	        // Move object over time
	        this.transform.position += moveSpeed * Time.deltaTime;
		}
	}
}
