/*
 * Jitters the main camera around originalPosition after Shake, decaying the jitter until it snaps
 * back.
 */
using UnityEngine;

public class HDK_CameraShake : MonoBehaviour {

	public float shake = 1.0f;

    private float shakeStrength;

	//Getting the camera original position
	public Vector3 originalPosition;

    // A strength set in the inspector decays like one passed to Shake.
    void Start()
    {
        shakeStrength = shake;
    }

    public void Shake(float value)
    {
        shake = value;
        shakeStrength = value;
    }
	
	void LateUpdate () {
        
        if (Camera.main == null)
			return;

		Camera.main.transform.localPosition = originalPosition + Random.insideUnitSphere * shake;

		// The jitter falls by shakeStrength per second from the same starting value, so every
		// shake lasts about one second; Shake(0.5) drops 0.5 per second.
		shake = Mathf.MoveTowards(shake, 0, Time.deltaTime * shakeStrength);

        // MoveTowards stops at its target, so shake reaches exactly zero.
        if (shake == 0)
        {
            Camera.main.transform.localPosition = originalPosition;
        }

    }

}
