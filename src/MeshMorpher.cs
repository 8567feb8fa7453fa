using UnityEngine;

/// <summary>
/// Morphs the droplet's mesh between target meshes, one per Animation value from Idle to Steam.
/// </summary>
public class MeshMorpher : MonoBehaviour
{
	public Mesh[] Targets;

	/// <summary>
	/// Sets the mesh of the MeshFilter to the blend of two targets: t 0 gives from, 1 gives to.
	/// </summary>
	public void SetMorph(int from, int to, float t)
	{
		Vector3[] fromVertices = Targets[from].vertices;
		Vector3[] toVertices = Targets[to].vertices;
		Vector3[] blend = new Vector3[fromVertices.Length];
		for (int i = 0; i < blend.Length; i++)
		{
			blend[i] = Vector3.Lerp(fromVertices[i], toVertices[i], t);
		}
		GetComponent<MeshFilter>().mesh.vertices = blend;
	}

	/// <summary>
	/// Blends from the Idle target to the one given.
	/// </summary>
	public void SetMorph(int to, float t)
	{
		SetMorph((int)Animation.Idle, to, t);
	}
}
