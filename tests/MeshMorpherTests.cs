/*
 * Checks MeshMorpher's blending on a bare object built outside any scene, using ten one-vertex
 * targets whose vertex i is (i, 2i, 1). Every target has z 1, so the blended z stays 1. The
 * assembly attribute below turns off xUnit's parallel runs for every test class, because they all
 * share the static Engine object list, PlayerPrefs and the console writer.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class MeshMorpherTests
{
	[Fact]
	public void BlendsTwoTargetsOrFromIdle()
	{
		Engine.Reset(new string[0], null);
		GameObject mesh = new GameObject("Mesh");
		MeshFilter filter = mesh.AddComponent<MeshFilter>();
		filter.mesh = new Mesh();
		MeshMorpher morpher = mesh.AddComponent<MeshMorpher>();
		morpher.Targets = Enumerable.Range(0, 10).Select(i => new Mesh { vertices = new[] { new Vector3(i, 2 * i, 1) } }).ToArray();
		Engine.Frame();

		morpher.SetMorph((int)Animation.Idle2, (int)Animation.Eyes, 0.25f);
		Assert.Equal(new[] { 2.5f, 5.0f, 1.0f }, new[] { filter.mesh.vertices[0].x, filter.mesh.vertices[0].y, filter.mesh.vertices[0].z });

		morpher.SetMorph((int)Animation.Steam, 0.5f);
		Assert.Equal(new[] { 4.5f, 9.0f, 1.0f }, new[] { filter.mesh.vertices[0].x, filter.mesh.vertices[0].y, filter.mesh.vertices[0].z });
	}
}
