/*
 * Holds the zoom limits and zoom switch for an examinable object.
 */
using UnityEngine;

public class HDK_ExaminableObjectSettings : MonoBehaviour {

	[Header("Examinable Object Settings")]
	public float MaxZoom;
	public float MinZoom;
	public bool canZoom;
}
