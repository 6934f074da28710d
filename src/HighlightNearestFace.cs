/*
 * Builds a flat ProBuilder grid, moves this object over it along a Perlin noise path, and colors
 * blue the grid face whose vertex average is closest, turning the previous pick back to white.
 * Start creates the grid that Update relies on, and FaceCenter supplies the per-face points that
 * Update compares.
 */
using UnityEngine;
using ProBuilder2.Common;

/// <summary>
/// Uses ProBuilder API to find and visualy highlight the mesh face closes to this
/// transform.
/// </summary>
public class HighlightNearestFace : MonoBehaviour
{
	/// <summary>
	/// The pb_Object to highlight points on.
	/// </summary>
	pb_Object target;
	
	/// <summary>
	/// The nearest ProBuilder face.
	/// </summary>
	pb_Face nearest = null;

	/// <summary>
	/// Range in each direction this transform can travel.
	/// </summary>
	public float travel = 50f;

	/// <summary>
	/// Speed at which this transform moves
	/// </summary>
	public float speed = .2f;

	/// <summary>
	/// Create a ProBuilder object, as well as set up the scene.
	/// </summary>
	void Start()
	{	
		// Will return a grid object in the XZ plane
		target = pb_ShapeGenerator.PlaneGenerator(travel, travel, 25, 25, Axis.Up, false);
		target.SetFaceMaterial(target.faces, pb_Constant.DefaultMaterial);
		target.transform.position = new Vector3(travel*.5f, 0, travel*.5f);
		target.ToMesh();
		target.Refresh();

		Camera cam = Camera.main;
		cam.transform.position = new Vector3(25, 40, 0);
		cam.transform.localRotation = Quaternion.Euler(new Vector3(65, 0, 0));
	}

	/// <summary>
	/// Update the nearest face.
	/// </summary>
	void Update()
	{
		float t = Time.time * speed;

		// Move this transform
		Vector3 v = new Vector3(Mathf.PerlinNoise(t, t) * travel, 2, Mathf.PerlinNoise(t+1, t+1) * travel);
		// PerlinNoise returns about 0 to 1, so the point stays roughly within 0 to travel on X and
		// Z at height 2; the offset second sample keeps X and Z from moving in step.
		transform.position = v;

		if(target == null)
		{
			Debug.LogWarning("Missing the ProBuilder Mesh target!");
			return;
		}

		// Face centers are in the grid's local space, so the point is converted into that space
		// before comparing.
		Vector3 p = target.transform.InverseTransformPoint(transform.position);

		// Only the previous pick is reset before the search, so at most one face is blue at a
		// time.
		if(nearest != null)
			target.SetFaceColor(nearest, Color.white);

		int faceCount = target.faces.Length;
		float smallest = float.PositiveInfinity;
		// Seeding the search with the first face requires the grid to have at least one face.
		nearest = target.faces[0];

		for(int i = 0; i < faceCount; i++)
		{
			// Each frame this recomputes every face center, so the cost grows with the face count;
			// a 25 by 25 grid has 625 faces.
			float dist = Vector3.Distance(p, FaceCenter(target, target.faces[i]));

			if(dist < smallest)
			{
				smallest = dist;
				nearest = target.faces[i];
			}
		}

		target.SetFaceColor(nearest, Color.blue);		
		target.RefreshColors();
	}

	/// <summary>
	/// Find the local space center of a face.
	/// </summary>
	/// <param name="pb">The mesh</param>
	/// <param name="face">The face to find center of</param>
	/// <returns>The center point of the face in local space.</returns>
	Vector3 FaceCenter(pb_Object pb, pb_Face face)
	{
		Vector3[] vertices = pb.vertices;

		Vector3 v = Vector3.zero;

		foreach(int i in face.distinctIndices)
		{
			v.x += vertices[i].x;
			v.y += vertices[i].y;
			v.z += vertices[i].z;			
		}

		// Averages only distinct indices, so a corner that two triangles share is counted once.
		float count = face.distinctIndices.Length;

		v.x /= count;
		v.y /= count;
		v.z /= count;

		return v;
	}
}
