/*
 * Holds the serializable settings that RaycastCollisionManager reads: collision and frame-skip
 * switches, the interpolation count, debug output, hit cooldowns, the raycast layer mask, the
 * grids, the names of disabled grids and the receivers of hits.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class RayCollisionManagerData {

		public bool CheckForCollisions  		= false;
		public int SkipUpdates  				= 0;
		public bool RotateGrids 				= true;
		public bool HasToResetGrids 			= false;
		public int InterpolationSteps;
		
		public bool ShowDebugMessages 			= true;
		public bool ShowRayLines 				= true;
		public bool ShowGridLines 				= true;
		public float DebugRayLineLife 			= .5f;
		
		/// <summary>
		/// This value becomes the pause after any hit. A value of zero or below means no pause.
		/// </summary>
		public float TimeBetweenHits 			= -1f;
		public bool SingleHitPerObject 			= true;
		public float TimeBeteewnSameObjectHit 	= 10f;
		public LayerMask TargetLayer;
	
		public Transform[] CollisionGrids;
		public List<string> DisabledGridNames;
		public RaycastCollisionReceiver[] Receivers;
}
