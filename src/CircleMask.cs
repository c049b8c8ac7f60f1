/*
 * Rebuilds a flat ring or pie mesh in each LateUpdate, covering the fraction value of a full turn
 * from the top, clockwise or counter-clockwise. The circle is split into resolution segments, each
 * made of two triangles between innerRadius and radius. The last segment drawn is cut short or
 * stretched so the shape ends exactly at the fraction. Runs in edit mode too, and there it
 * recreates the mesh if the mesh is lost.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CircleMask : MonoBehaviour {
	public int resolution = 20;
	
	public float value=1;
	float _vel;
	/// <summary>
	/// Clamped copy of value (0 to 1) that the build uses.
	/// </summary>
	float _value = 1;
	
	Color32 white = new Color32(255, 255, 255, 255);
	public float radius = 2;
	public float innerRadius = 0;
	
	public bool clockwise = true;
	
	MeshFilter meshFilter;
	Mesh mesh;
	
	void Awake() {
		meshFilter = GetComponent<MeshFilter>();
		
		if (meshFilter == null) {
			meshFilter = gameObject.AddComponent<MeshFilter>();
		}
		
		mesh = new Mesh();
		mesh.MarkDynamic();
		meshFilter.sharedMesh = mesh;
	}
	
	void Start() {
		_value = value;
	}
	
	void LateUpdate() {
		
		// In play mode a missing shared mesh stops the update; only the editor makes a new one.
		if (meshFilter.sharedMesh == null) {
			if (!Application.isPlaying) {
				mesh = new Mesh();
				mesh.MarkDynamic();
				meshFilter.sharedMesh = mesh;
			} else {
				return;
			}
		}
		
		_value = Mathf.Clamp(value, 0, 1);
		
		// Example: resolution 20 and value 0.33 give 6.6, rounded to 7 segments, with the last
		// ending at 6.6 segments; value 0.32 gives 6, with the last stretched to 6.4; value 0
		// gives an empty mesh.
		int count = Mathf.Max(Mathf.RoundToInt(resolution*_value), 0);
		
		mesh.Clear();
		
		// Six unshared vertices per segment, so vertices, indices, colours and uvs line up one to
		// one; the uvs all stay zero.
		Vector3[] vertices = new Vector3[count*3*2];
		int[] indices = new int[count*3*2];
		Vector2[] uvs = new Vector2[count*3*2];
		Color32[] colors = new Color32[count*3*2];
		
		
		int index = 0;
		
		float angle1 = 0;
		float angle2 = 0;
		
		for(int i=0;i<count;i++) {
			// Angles start at 90 degrees, straight up, and step by one segment per index, negative
			// when clockwise.
			angle1 = 90*Mathf.Deg2Rad + (i)*2*Mathf.PI*((clockwise) ? -1 : 1)/resolution;
			angle2 = 90*Mathf.Deg2Rad + (i+1)*2*Mathf.PI*((clockwise) ? -1 : 1)/resolution;
			if (i+1==count) {
				angle2 = 90*Mathf.Deg2Rad + (resolution*_value)*2*Mathf.PI*((clockwise) ? -1 : 1)/resolution;
			}
			
			// With innerRadius 0 the inner vertices meet at the centre and each segment becomes a
			// pie slice.
			vertices[index+0] = new Vector3(Mathf.Cos(angle1)*innerRadius, Mathf.Sin(angle1)*innerRadius, 0);
			vertices[index+1] = new Vector3(Mathf.Cos(angle1)*radius, Mathf.Sin(angle1)*radius, 0);
			vertices[index+2] = new Vector3(Mathf.Cos(angle2)*radius, Mathf.Sin(angle2)*radius, 0);
			vertices[index+3] = new Vector3(Mathf.Cos(angle1)*innerRadius, Mathf.Sin(angle1)*innerRadius, 0);
			vertices[index+4] = new Vector3(Mathf.Cos(angle2)*radius, Mathf.Sin(angle2)*radius, 0);
			vertices[index+5] = new Vector3(Mathf.Cos(angle2)*innerRadius, Mathf.Sin(angle2)*innerRadius, 0);
	
			colors[index+0] = white;
			colors[index+1] = white;
			colors[index+2] = white;
			
			colors[index+3] = white;
			colors[index+4] = white;
			colors[index+5] = white;
			
			// Counter-clockwise runs swap the last two indices of each triangle to keep its
			// winding, and so the facing, the same as in clockwise runs.
			if (clockwise) {
				indices[index+0] = index+0;
				indices[index+1] = index+1;
				indices[index+2] = index+2;
				
				indices[index+3] = index+3;
				indices[index+4] = index+4;
				indices[index+5] = index+5;
			} else {
				indices[index+0] = index+0;
				indices[index+1] = index+2;
				indices[index+2] = index+1;
				
				indices[index+3] = index+3;
				indices[index+4] = index+5;
				indices[index+5] = index+4;
			}
			index+=6;
		}
		
		mesh.vertices = vertices;
		mesh.uv = uvs;
		mesh.triangles = indices;
		mesh.colors32 = colors;
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
	}
}
