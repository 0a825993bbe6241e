/*
 * Finds collisions by casting rays between the child points of grid transforms and reports every
 * target-layer collider those rays cross. Start builds per-grid state with ResetAllGrids. Update
 * runs a pass once every SkipUpdates+1 frames, skipping the first one. A pass ages the cooldowns,
 * rebuilds the grids if asked, moves every grid's point sets with UpdatePositionGrids, then calls
 * CheckForGridCollisions for each enabled grid. Each hit goes through a once-per-check filter and
 * a per-collider cooldown before ReportToReceivers passes it on. The per-grid dictionaries are
 * keyed by the grid GameObject's name.
 */
using UnityEngine;
using System.Linq;
using System;
using System.Collections.Generic;

public class RaycastCollisionManager : MonoBehaviour {
	
	/// <summary>
	/// Counts frames down. When it reaches zero or below, a pass runs and it resets to SkipUpdates,
	/// so SkipUpdates 2 runs a pass every third frame.
	/// </summary>
	public int UpdatesLeft=0;
	public RayCollisionManagerData Data = new RayCollisionManagerData();
	
	private  bool IsActive=false;
	private List<string> GridNames  = new List<string>();
	private  Dictionary<string, Transform> NamedCollisionGrids             = new Dictionary<string, Transform>();
	private  Dictionary<string, Transform[]> CollisionGridPoints    		  = new Dictionary<string, Transform[]>();
	private  Dictionary<string, Vector3> 	LastPositions        		  			  = new Dictionary<string, Vector3>();
	private  Dictionary<string, Vector3> 	CurrentPositions  				  = new Dictionary<string, Vector3>();
	private  Dictionary<string, Vector3> 	Directions      		  			  		= new Dictionary<string, Vector3>();
	private Dictionary<string, List<Vector3>> LastPositionGridPoints		  = new Dictionary<string, List<Vector3>>();
	private Dictionary<string, List<Vector3>> CurrentPositionGridPoints		  = new Dictionary<string, List<Vector3>>();

	private Dictionary<string, List<Vector3>> InterpolatedCollisionGridPoints = new Dictionary<string, List<Vector3>>();
	
	private bool IsFirstFrame = true;
	/// <summary>
	/// A pause for all grids after a hit. It is set from TimeBetweenHits and lowered by ElapsedTime
	/// in UpdateRestingTimes.
	/// </summary>
	private float LoopRestRemainingTime = -1f;
	/// <summary>
	/// For each grid, the collider ids already reported in the current check. It is null until that
	/// grid is first checked.
	/// </summary>
	private Dictionary<string, List<int>> HitObjectIdList = new Dictionary<string, List<int>>();
	/// <summary>
	/// The cooldown left for each collider id. It is shared by all grids, so a hit on one grid also
	/// holds back hits on the others.
	/// </summary>
	private Dictionary<int, float> HitObjectRestList = new Dictionary<int, float>();
	/// <summary>
	/// A spare dictionary that swaps with HitObjectRestList, so a pass makes no new dictionary.
	/// </summary>
	private Dictionary<int, float> newHitObjectRestList = new Dictionary<int, float>();
	private Dictionary<int, float> tempHitObjectRestList;
		
/// <summary>
/// Only sets the flag. The rebuild happens at the start of the next pass that is not paused.
/// </summary>
public void ResetGrid(){
	Data.HasToResetGrids=true;
}

private void ResetAllGrids(){

	GridNames.Clear();
	CollisionGridPoints.Clear();
	LastPositions.Clear();
	CurrentPositions.Clear();
	Directions.Clear();
	LastPositionGridPoints.Clear();
	CurrentPositionGridPoints.Clear();
	InterpolatedCollisionGridPoints.Clear();
	HitObjectIdList.Clear();	
	
	 // Repeated references to one transform collapse into one. Disabled names get no state at all.
	 // Two different grids with the same name make ToDictionary throw.
	 NamedCollisionGrids = Data.CollisionGrids
					.Distinct()
				.Where(t => !Data.DisabledGridNames.Contains(t.gameObject.name)) 
				.ToDictionary(k => k.gameObject.name, 
				              v => v);

	if(Data.ShowDebugMessages){
		PanelData<DataGame>.i.Log( String.Format("Found [{0}] grids:\n{1}", NamedCollisionGrids.Count, String.Join("\n", NamedCollisionGrids.Keys.Select(g => "[" + g + "]").ToArray())) );
	}
	
		// With no grids, no per-grid state is built, and Update will not run passes because it
		// needs Count > 0.
		if (NamedCollisionGrids == null || NamedCollisionGrids.Count == 0){
			return;
		}
		
		if (Data.Receivers.Length == 0){
			PanelData<DataGame>.i.Log("Receivers not found. Collisions will occur but wont be reported.");
		}else if(Data.ShowDebugMessages){
			PanelData<DataGame>.i.Log(  String.Format("Found [{0}] receivers", Data.Receivers.Length)  );
		}
		
		for (int i = 0; i < NamedCollisionGrids.Count; i++) {
			
			string GridName = NamedCollisionGrids.Keys.ElementAt(i);
			
			// A grid's points are its direct children, in child order.
			CollisionGridPoints[GridName] = NamedCollisionGrids[GridName].Cast<Transform>().Select ( point => point).ToArray();  

			if(Data.ShowDebugMessages){
				PanelData<DataGame>.i.Log(  String.Format("Grid[{0}] --> [{1}] points loaded", GridName, CollisionGridPoints[GridName].Length) );
			}

			if (GridNames.Contains(GridName)){
				PanelData<DataGame>.i.Log(String.Format("Grid [{0}] ignored: there is already a collision grid with that name", GridName));
			}else{
				GridNames.Add(GridName);
				CurrentPositions[GridName] = NamedCollisionGrids[GridName].position;
				// This value is replaced by the first UpdatePositionGrids before any use.
				LastPositions[GridName] = Vector3.zero;
				CurrentPositionGridPoints[GridName] = CollisionGridPoints[GridName].Select(cgp => cgp.position).ToList<Vector3>();
				
				if(Data.ShowDebugMessages){
					PanelData<DataGame>.i.Log(  String.Format("Grid [{0}] --> [{1}] points loaded", GridName, CurrentPositionGridPoints[GridName].Count) );
				}
			
				// Stays null until the first UpdatePositionGrids copies the current points in.
				LastPositionGridPoints[GridName] = null;
				
				if(!InterpolatedCollisionGridPoints.ContainsKey(GridName)){
					InterpolatedCollisionGridPoints.Add(GridName, new List<Vector3>());
				}else{
					InterpolatedCollisionGridPoints[GridName].Clear();
				}
				// The id list is created on the grid's first check.
				HitObjectIdList.Add(GridName, null);
			}
		}
}

/// <summary>
/// For each grid, stores last frame's points and fills the interpolated list with
/// InterpolationSteps+1 point sets: even steps from last frame's points to the current ones, or
/// copies of the current ones for rotating grids.
/// </summary>
private void UpdatePositionGrids(){
	foreach(string GridName in GridNames){
	
		LastPositions[GridName] = CurrentPositions[GridName];
		CurrentPositions[GridName] = NamedCollisionGrids[GridName].position;
		
		// How far the grid root moved since the last pass.
		Directions[GridName] = CurrentPositions[GridName] - LastPositions[GridName];
		
		if(Data.ShowDebugMessages){
			PanelData<DataGame>.i.Log(  String.Format("Grid[{3}] --> Last: [{0}] - Current: [{1}] - Direction: [{2}]", 
			                                          LastPositions[GridName], CurrentPositions[GridName], Directions[GridName], GridName)  );
		}
		
		LastPositionGridPoints[GridName] = CurrentPositionGridPoints[GridName];
		
		int TempSteps = Data.InterpolationSteps+1;
		// For example, InterpolationSteps 3 gives 4 steps, each a quarter of the movement.
		Vector3 TempDirection = Directions[GridName]/TempSteps;
		
		InterpolatedCollisionGridPoints[GridName].Clear();
		
		// A new list is made, so LastPositionGridPoints keeps the old list unchanged.
		CurrentPositionGridPoints[GridName] = new Vector3[LastPositionGridPoints[GridName].Count].ToList<Vector3>();
	
		for (int step = 0; step < TempSteps; step++){

			if (!Data.RotateGrids){
				for (int i = 0; i < LastPositionGridPoints[GridName].Count; i++){
					// Without rotation each step moves last frame's points one step further, so the
					// last step puts them where the grid is now.
					CurrentPositionGridPoints[GridName][i] = LastPositionGridPoints[GridName][i] + TempDirection * (step + 1);
				}
			}else if(CurrentPositionGridPoints[GridName].Count == CollisionGridPoints[GridName].Length){
				// Rotating grids read the live child positions, so every step adds the same set.
				for (int i = 0; i < CollisionGridPoints[GridName].Length; i++){
					CurrentPositionGridPoints[GridName][i] = CollisionGridPoints[GridName][i].position;
				}
			}else{
				CurrentPositionGridPoints[GridName] = CollisionGridPoints[GridName].Select(cgp => cgp.position).ToList<Vector3>();
			}
			
			// The values are copied in, so the list ends with (InterpolationSteps+1) × point count
			// entries. For example, 4 points and 3 steps give 16.
			InterpolatedCollisionGridPoints[GridName].AddRange(CurrentPositionGridPoints[GridName]);
			
		}	
		
		if(Data.ShowDebugMessages){
			PanelData<DataGame>.i.Log(  String.Format("Grid [{1}] --> Last frame point[0].....: [{0}]", LastPositionGridPoints[GridName][0], GridName)  );
			PanelData<DataGame>.i.Log(  String.Format("Grid [{1}] --> Current frame point[0]..: [{0}]", CurrentPositionGridPoints[GridName][0], GridName)  );
			PanelData<DataGame>.i.Log(  String.Format("Grid [{1}] --> Interpolated points.....: [{0}]", InterpolatedCollisionGridPoints[GridName].Count, GridName)  );
		}
		
	}//end foreach GridName
}

	private void Start(){
		ResetAllGrids();
		IsActive=true;
	}
	
	private void OnDestroy(){
		IsActive=false;
	}

	private void Update(){
		// A pass runs only when the count has run out; otherwise the count drops by one.
		if(UpdatesLeft <= 0){
			UpdatesLeft = Data.SkipUpdates;
			if(IsActive && Data.CheckForCollisions  &&  NamedCollisionGrids.Count() > 0){

				// The first pass that meets these conditions only clears the flag, so checking
				// starts one pass later.
				if(IsFirstFrame){
					IsFirstFrame=false;
					return;
				}
				// Cooldowns age on every pass, even while the hit pause is running.
				UpdateRestingTimes();
				
				if (LoopRestRemainingTime <= 0){
					bool HitOccurred = false;
					if(Data.HasToResetGrids){
						Data.HasToResetGrids=false;
						ResetAllGrids();
					}
					
					// Every grid's points move on once a pass, before any grid is checked.
					UpdatePositionGrids();
					
					foreach(string GridName in GridNames){
						
						// Checked again here, so a name disabled after the reset still has its
						// points moved but is no longer checked.
						if(Data.DisabledGridNames.Contains(GridName)){
							continue;  
						}

						// The check comes before the ||, so every grid is still checked after one
						// grid has already hit.
						HitOccurred = CheckForGridCollisions(GridName) || HitOccurred;
						
					}
					
					if(HitOccurred){LoopRestRemainingTime = Data.TimeBetweenHits;}
					
				}
			}//end if(Data.CheckForCollisions)
		}else{
			UpdatesLeft--;
		}
	}//end update
	
	/// <summary>
	/// Draws a sphere at each point and a line between every pair of points, so n points give n²
	/// lines.
	/// </summary>
	private void OnDrawGizmos(){
		if(Data.ShowGridLines){
			foreach(Transform grid in Data.CollisionGrids){
				if(Data.DisabledGridNames.Contains(grid.name)){continue;}
				foreach(Transform sph1 in grid){
					Gizmos.DrawWireSphere(sph1.position, 0.3f);
					foreach(Transform sph2 in grid){
						Gizmos.DrawLine(sph1.position, sph2.position);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Lowers every cooldown by ElapsedTime; for example, 10 becomes 9.5 after 0.5. Entries are
	/// never removed and keep going negative. The new values go into the spare dictionary and the
	/// two then swap, because the dictionary being looped over cannot be written.
	/// </summary>
	private void UpdateRestingTimes(){
		newHitObjectRestList.Clear();
		foreach(KeyValuePair<int, float> ObjectId_RestTime in HitObjectRestList){
			newHitObjectRestList[ObjectId_RestTime.Key] = ObjectId_RestTime.Value - PanelData<DataStage>.i.ElapsedTime;
		}
		
		tempHitObjectRestList = HitObjectRestList;
		HitObjectRestList = newHitObjectRestList;
		newHitObjectRestList = tempHitObjectRestList;
		
		if(LoopRestRemainingTime > 0){LoopRestRemainingTime -= PanelData<DataStage>.i.ElapsedTime;}
	}

	private bool ObjectAlreadyReported(string GridName, int HitObjectId){
	
		// When this is off, nothing is recorded and every hit passes this filter.
		if(Data.SingleHitPerObject){
			if(HitObjectIdList[GridName].Contains(HitObjectId)){
				return true;
			}else{
				HitObjectIdList[GridName].Add(HitObjectId);
			}
		}
		return false;
	}
	
	/// <summary>
	/// The first hit starts the cooldown and still counts as not resting; later hits are blocked
	/// until the time falls to zero or below, when the next hit counts and starts it again.
	/// </summary>
	private bool ObjectIsResting(int HitObjectId){
		// A value of zero or below turns the cooldown off. With 10 and 0.5 elapsed per pass, a
		// counted hit blocks the same collider for the next 19 passes, and it counts again on the
		// 20th.
		if(Data.TimeBeteewnSameObjectHit > 0){
			if(HitObjectRestList.ContainsKey(HitObjectId)){
				if(HitObjectRestList[HitObjectId] <= 0){
					HitObjectRestList[HitObjectId] = Data.TimeBeteewnSameObjectHit;
				}else{
					return true;
				}
			}else{
				HitObjectRestList.Add(HitObjectId, Data.TimeBeteewnSameObjectHit);
			}
		}
		return false;
	}

	/// <summary>
	/// Phase one casts rays from each point of the last frame to every interpolated point, which
	/// sweeps the space the grid moved through. Phase two casts rays from each interpolated point
	/// to every later one, so each pair is cast once. For example, 2 points and 1 step give 4
	/// interpolated points, 8 rays in phase one and 6 in phase two. The reported-id list covers
	/// both phases.
	/// </summary>
	private bool CheckForGridCollisions(string GridName){
		bool HitOccurred = false;
		RaycastHit[] hits;
		
		List<Vector3> PointsToCheck=null;
		
		if(HitObjectIdList[GridName] == null){
			HitObjectIdList[GridName]= new List<int>();
		}
		// Cleared once a check, so an object crossed by several rays is reported once.
		HitObjectIdList[GridName].Clear();
	
		if(LastPositionGridPoints.ContainsKey(GridName)){
			PointsToCheck = LastPositionGridPoints[GridName];
			for (int i = 0; i < PointsToCheck.Count; i++){
				hits =  CheckOnePointAgainstMany(InterpolatedCollisionGridPoints[GridName], PointsToCheck[i]);
				if(hits != null && hits.Length > 0){
					HitOccurred=true;
					ReportHit(GridName, hits);
				} 
			}
		}
		
		PointsToCheck = InterpolatedCollisionGridPoints[GridName];
		for (int i = 0; i < PointsToCheck.Count; i++){
			hits =  CheckOnePointAgainstMany(i + 1, InterpolatedCollisionGridPoints[GridName], PointsToCheck[i]);
			if(hits != null && hits.Length > 0){
				HitOccurred=true;
				ReportHit(GridName, hits);
			} 
		}
		return HitOccurred;
	}

	/// <summary>
	/// Casts to every point, starting from index 0.
	/// </summary>
	private RaycastHit[] CheckOnePointAgainstMany(List<Vector3> GridPoints, Vector3 currentPoint ){
		return CheckOnePointAgainstMany(0, GridPoints, currentPoint);
	}
	
	/// <summary>
	/// The hits of every ray in the range; empty when StartIndex is at or past the end.
	/// </summary>
	private RaycastHit[] CheckOnePointAgainstMany(int StartIndex, List<Vector3> GridPoints, Vector3 currentPoint ){
		List<RaycastHit> hits = new List<RaycastHit>();
		for (int i = StartIndex; i < GridPoints.Count; i++){
				// Each ray runs from the point toward its target and stops at the target's
				// distance, so it covers the segment between the two points. The same collider can
				// come back from many rays.
				hits.AddRange(Physics.RaycastAll(  currentPoint
				                          , (GridPoints[i]-currentPoint).normalized
				                          , (GridPoints[i]-currentPoint).magnitude
				                          , Data.TargetLayer.value));
				
				if(Data.ShowRayLines){
					Debug.DrawRay( currentPoint,  GridPoints[i]-currentPoint, Color.red, Data.DebugRayLineLife );
				}
		}
		return hits.ToArray();
	}
	
	private void ReportHit(string GridName, RaycastHit[] hits){
		// With no receivers, hits are dropped before they touch the reported list or the
		// cooldowns.
		if(Data.Receivers.Length > 0){
			for (int h = 0; h < hits.Length; h++){
				int HitObjectId = hits[h].collider.GetInstanceID();
				
				// The repeat filter runs first, so a repeat in the same check neither reads nor
				// restarts the cooldown.
				if (ObjectAlreadyReported(GridName, HitObjectId)) {continue;}
				
				if (ObjectIsResting (HitObjectId)) {continue;}

				ReportToReceivers(GridName, hits[h]);
			}
		}
	}
	
	private void ReportToReceivers(string GridName, RaycastHit Hit){
		
		// Every receiver gets the hit, in array order.
		for (int i = 0; i < Data.Receivers.Length; i++) {
			Data.Receivers[i].CollisionDetected(GridName, Hit.collider, Hit.point);
		}

		if(Data.ShowDebugMessages){
			PanelData<DataGame>.i.Log(  String.Format("Grid [{1}] --> Collision at [{0}]", Hit.point, GridName)  );
		}
	}
}
