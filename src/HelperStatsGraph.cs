/*
 * Builds a triangle mesh that charts three levels (engine, ammo, weapon) and shows it through the
 * object's MeshFilter. Each corner sits at a distance from the origin set by one level, scaled so
 * the highest level reaches Size. Each corner takes its own colour. Every UpdateStats call builds
 * a new mesh and destroys the one before.
 */
using UnityEngine;

public class HelperStatsGraph : MonoBehaviour {

	public float Size = 7f;
	public Color EngineColor;
	public Color AmmoColor;
	public Color WeaponColor;
	
	private MeshFilter statMeshFilter;
	private Mesh statMesh;
	
	private MeshFilter StatMeshFilter{ 
		get{
			// The MeshFilter is added to the GameObject on first access and then kept in the
			// field.
			if (statMeshFilter == null){
				statMeshFilter = this.gameObject.AddComponent<MeshFilter>();
				statMeshFilter = this.GetComponent<MeshFilter>();
			}
			
			return statMeshFilter;
		}
	}
	
	private Vector3 RotatePointAroundPoint (Vector3 Point, Vector3 Pivot, Quaternion angle){
		return angle * (Point - Pivot) + Pivot;
	}
	
	public void UpdateStats(int EngineLevel, int AmmoLevel, int WeaponLevel){
		
		// Each level is raised by one, so level 0 still gives a corner away from the centre, and
		// MaxLevel is never zero for non-negative levels.
		EngineLevel++;
		AmmoLevel++;
		WeaponLevel++;
		
		float MaxLevel = EngineLevel;
		
		if(AmmoLevel > MaxLevel){
			MaxLevel = AmmoLevel;
		}
		
		if(WeaponLevel > MaxLevel){
			MaxLevel = WeaponLevel;
		}

		// MaxLevel is a float, so these divisions are not integer divisions. For example, levels
		// 0, 2, 1 become 1, 3, 2 with a max of 3, and with Size 7 they give 2.33, 7 and 4.67.
		float EngineSize = Size * (EngineLevel/MaxLevel);
		float AmmoSize = Size * (AmmoLevel/MaxLevel);
		float WeaponSize = Size * (WeaponLevel/MaxLevel);
		
		Mesh _mesh = new Mesh();
		
		Vector3[] _vertices = new Vector3[]{ new Vector3(0, WeaponSize, 0), new Vector3(0, EngineSize, 0), new Vector3(0, AmmoSize, 0) };
		
		Vector3 _statsCenter = new Vector3(0f,0f,0f);
		
		// The weapon corner stays straight up, and the engine and ammo corners are turned 120°
		// each way about the z axis.
		_vertices[1] = RotatePointAroundPoint(_vertices[1], _statsCenter, Quaternion.Euler(0, 0, -120f));
		_vertices[2] = RotatePointAroundPoint(_vertices[2], _statsCenter, Quaternion.Euler(0, 0, 120f));
		int[] _triangles = new int[]{0, 1, 2};
		
		_mesh.vertices = _vertices;
		
		_mesh.triangles = _triangles;
		
		_mesh.RecalculateNormals();
		
		Color[] _colors =  new Color[]{WeaponColor, EngineColor, AmmoColor};
		
		_mesh.colors = _colors;
		
		// The previous graph's mesh is released before the new one takes its place.
		if (statMesh != null)
			Destroy(statMesh);
		statMesh = _mesh;
		StatMeshFilter.mesh = _mesh;
	}
}
