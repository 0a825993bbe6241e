/*
 * Plays the scripted boss-fight scenes. PlayerSpecialMove1 and the three ExecuteBOSS methods each
 * start with EnterCinematicStatus, which stops input, bullets and iTween and saves the camera
 * pose. Each ends with ExitCinematicStatus, which gives back control, projectiles, iTween and the
 * camera pose. In between, a scene orbits the camera in a charge shot, runs a challenge through
 * MANAGERS.Challenge and reads its outcome from ChallengeManager.result, then moves the player,
 * boss, missiles and camera along iTween paths, with timed waits keeping the coroutine in step
 * with them. These steps share the saved camera pose, the cached player and boss, and the two glow
 * lists, while separate hooks spawn and remove the boss 4 parts and bring in boss 5.
 */
using UnityEngine;
using System.Collections.Generic;

public class CinematicManager : PanelData<CinematicManager> 
{	
	public Camera MainCamera;
	public Transform CommonPlayerPositionInSpecial;
	public Transform CommonBossPositionInSpecial;
	public Transform CommonCameraPositionInPlayerSpecial;
	public Transform CommonCameraPositionInBossSpecial;
	public Transform PlayerSpecialA_CameraPosition;
	public Transform BOSS1_Special_CameraPosition;
	public Transform BOSS2_Special_CameraPosition;
	public Transform BOSS2_Reprisal_CameraPosition;
	/// <summary>
	/// The boss 3 scene moves this marker itself: it starts at the boss's first gun and is tweened
	/// along the shot's path, and on success the camera follows it.
	/// </summary>
	public Transform BOSS3_Special_HitPoint;
	public Animation AnimationManager;
	public GameObject AnimPlayer;
	/// <summary>
	/// Objects that StatusRealPlayerForAnimation switches on or off together, each with its
	/// children.
	/// </summary>
	public GameObject[] AnimPlayerDisable;
	public Transform AnimPlayerPosition;
	/// <summary>
	/// Explosion origin in BOSS410_EXIT; ResetBoss4PositionAndStatus parks and hides it.
	/// </summary>
	public GameObject AnimBoss;
	public Transform BOSS_4A_Position;
	public Transform BOSS_4B_Position;
	public Transform BOSS_4C_Position;
	public Transform BOSS_4S_Position;
	/// <summary>
	/// Ease curves for the player path and camera return of PlayerSpecialMove1 (ps) and for the
	/// ship paths and camera return of the boss 1 and boss 2 specials.
	/// </summary>
	public EaseType psHitAnimType;
	public EaseType psCameraAnimType;
	public EaseType boss1HitAnimType;
	public EaseType boss1CameraAnimType;
	public EaseType boss2HitAnimType;
	public EaseType boss2CameraAnimType;
	
	// Tiempos C1 despues de completar el reto
	public float CinematicEnterTime = 2.0f;
	/// <summary>
	/// The camera's charge orbit spreads the Angle in degrees evenly over the Duration in seconds,
	/// so 100 over 3 turns about 33.3 degrees a second.
	/// </summary>
	public float PlayerChargeSpecialDuration = 3.0f;
	public float PlayerChargeSpecialAngle = 100.0f;
	public float BossChargeSpecialDuration = 3.0f;
	public float BossChargeSpecialAngle = 120.0f;
	public float BoosCounterDamageModifier = 3.0f;
	
	/// <summary>
	/// Action count and time handed to the challenge: 8 actions in 3.5 s when the offensive variant
	/// is drawn, 6 in 3 s for the defensive one.
	/// </summary>
	public int ChallengeDefensiveActionCount = 6;
	public int ChallengeOfensiveActionCount = 8;
	public float ChallengeDefensiveTime = 3.0f;
	public float ChallengeOfensiveTime = 3.5f;
	
	// Boss 1 Stats
	public int psHitCount = 20;
	/// <summary>
	/// psHitDuration is the length of the whole strike path of PlayerSpecialMove1 and also the wait
	/// before that scene ends.
	/// </summary>
	public float psHitDuration = 5;
	public float psDamageRatio = 5.0f;
	/// <summary>
	/// The highVersion flag picks the low or high variant of the boss 1 special, and the
	/// HitDuration is split evenly over the HitCount strikes.
	/// </summary>
	public int boos1LowHitCount = 10;
	public float boss1LowHitDuration = 5;
	public float boss1LowDamageRatio = 0.25f;
	public int boos1HighHitCount = 20;
	public float boss1HighHitDuration = 8;
	public float boss1HighDamageRatio = 0.5f;
	
	// Boss 2 Stats
	public int boss2LowHitCount = 15;
	public float boss2LowHitDuration = 5;
	public float boss2LowDamageRatio = 0.25f;
	public int boss2HighHitCount = 30;
	public float boss2HighHitDuration = 7;
	public float boss2HighDamageRatio = 0.5f;
	/// <summary>
	/// boss2MissileDelay spaces both the missile arrivals and the dodges; the Counter values time
	/// the player's strike back after an Attacked result.
	/// </summary>
	public float boss2MissileDelay = 0.25f;
	public float boss2CounterDuration = 4.0f;
	public float boss2CounterHitDuration = 0.25f;
	public float boss2CounterHitDelay = 0.05f;
	
	
	// Boss 3 Stats
	public int boss3BossHitCount = 45;
	/// <summary>
	/// The boss 3 scene takes its timing from boss3LowHitDuration and boss3_HitDuration, and its
	/// pauses and tween lengths are multiples of these.
	/// </summary>
	public int boss3LowHitCount = 1;
	public float boss3LowHitDuration = 1.5f;
	public float boss3LowDamageRatio = 0.25f;
	public int boss3HighHitCount = 1;
	public float boss3HighHitDuration = 5.0f;
	public float boss3HighDamageRatio = 0.5f;
	public float boss3_HitDuration = 3;
	
	// Intro/Reset Cinematic
	public int quickActionCount = 1;
	public float quickActionDuration = 0.85f;
	
	/// <summary>
	/// Fetched from DataPlayer.i on first use. Unity's bool test on a UnityEngine.Object is false
	/// for both null and destroyed objects, so a lost reference is fetched again.
	/// </summary>
	private DataPlayer _player;
	private DataPlayer player {
		
		get {
			if(!_player)
			{	_player = DataPlayer.i;		}
			return _player;
		}
	}
	
	/// <summary>
	/// Read from DataStage.CurrentBoss once and kept until ExitCinematicStatus clears it, so each
	/// scene works on the boss that was current when it began.
	/// </summary>
	private EnemyManager _boss;
	private EnemyManager boss {
		
		get {
			if(!_boss)
			{	_boss = PanelData<DataStage>.i.CurrentBoss;		}
			return _boss;
		}
	}
	
	/// <summary>
	/// Camera pose saved by EnterCinematicStatus. Scenes tween the camera back toward it and
	/// ExitCinematicStatus snaps it there, so it must be saved before any scene moves the camera.
	/// </summary>
	private Vector3 ResetPosition;
	private Quaternion ResetRotation;
	
	
	// Funcionality ==========================================================
	
	// Monobehaviour ===================

	void Awake()
	{
		// If any reference is missing, the error is logged and neither MANAGERS.Cinematics nor i
		// is set, so the instance stays unregistered.
		if(!Validated())
		{	PanelData<DataGame>.i.LogError("CinematicManager -> Validated -> FALSE");			return;	}
		
		// Inicializo mis managers
		MANAGERS.Cinematics = this;
		i = this;
	}
	
	/// <summary>
	/// True only when each of the 18 listed scene references is assigned; Awake refuses to register
	/// otherwise.
	/// </summary>
	bool Validated()
	{
		return 
			   MainCamera != null &&
			   CommonPlayerPositionInSpecial != null &&
			   CommonCameraPositionInPlayerSpecial != null &&
			   CommonBossPositionInSpecial != null &&
			   CommonCameraPositionInBossSpecial != null &&
			   PlayerSpecialA_CameraPosition != null &&
			   BOSS1_Special_CameraPosition != null &&
			   BOSS2_Special_CameraPosition != null &&
			   BOSS2_Reprisal_CameraPosition != null &&
			   BOSS3_Special_HitPoint != null &&
			   AnimationManager != null &&
			   AnimPlayer != null &&
			   AnimPlayerPosition != null &&
			   AnimBoss != null &&
			   BOSS_4A_Position != null &&
			   BOSS_4B_Position != null &&
			   BOSS_4C_Position != null &&
			   BOSS_4S_Position != null;
	}
	
	public void PrepareData()
	{
		
	}
	
	/// <summary>
	/// Returns the middle of the bounding box of the enemies' x and y, placed on the player's game
	/// depth plane. Example: enemies at x −10 and 30 and y 5 and 15 give (10, 10, depth). With no
	/// enemies the start values give 1000 + (−2000)/2 = 0 on both axes.
	/// </summary>
	public Vector3 GetEnemiesCenter() {
	
		float minX = 1000.0f, maxX = -1000.0f, minY = 1000.0f, maxY = -1000.0f;
		for(int i = 0; i < PanelData<DataStage>.i.EnemyList.Count; i++) {
	
			Vector3 currentPosition = PanelData<DataStage>.i.EnemyList[i].position;
			
			if(currentPosition.x < minX) {
				
				minX = currentPosition.x;
			}
			
			if(currentPosition.x > maxX) {
				
				maxX = currentPosition.x;
			}
			
			if(currentPosition.y < minY) {
				
				minY = currentPosition.y;
			}
			
			if(currentPosition.y > maxY) {
				
				maxY = currentPosition.y;
			}
		}
		
		return new Vector3(minX + ((maxX - minX) / 2.0f), minY + ((maxY - minY) / 2.0f), DataPlayer.i.GameDepthPlane);
	}
	
	// The charge glows at the guns while a special keeps a laser charged.
	private List<EffectLoop> bossCharge = new List<EffectLoop>();
	private List<EffectLoop> playerCharge = new List<EffectLoop>();
	
	/// <summary>
	/// Makes one glow per boss AI, each at that AI's gun; the charge flag also decides whether the
	/// laser fires without its own charge delay.
	/// </summary>
	void LasersStatusBoss(EnemyManager boss, bool chargeStatus, bool laserStatus) {
		
		Transform[] guns = new Transform[boss.AIs.Length];
		for(int i = 0; i < guns.Length; i++)
		{	guns[i] = boss.AIs[i].GunPosition;	}
		
		SwitchCharge(bossCharge, guns, DataCache.EffectType.EnemyLaserShootPoint, chargeStatus);
		SwitchLaser(boss.Laser, chargeStatus, laserStatus);
	}
	
	void LasersStatusPlayer(DataPlayer player, bool chargeStatus, bool laserStatus) {
		
		SwitchCharge(playerCharge, new Transform[] { player.GunPosition }, DataCache.EffectType.PlayerLaserShootPoint, chargeStatus);
		SwitchLaser(player.LaserOverLoad, chargeStatus, laserStatus);
	}
	
	/// <summary>
	/// Glows are created only when turning on with an empty list, so repeated on calls keep the
	/// existing set and ignore the guns passed. Turning off kills all of them and forgets them.
	/// Each glow comes from the DataCache Effects pool by effect type.
	/// </summary>
	void SwitchCharge(List<EffectLoop> charge, Transform[] guns, DataCache.EffectType effect, bool status) {
		
		if(status && charge.Count == 0) {
			
			for(int i = 0; i < guns.Length; i++) {
				
				EffectLoop glow = PanelData<DataCache>.i.Effects.ActivateItem((int)effect) as EffectLoop;
				glow.Relocate(guns[i]);
				charge.Add(glow);
			}
		}
		else if(!status) {
			
			for(int i = 0; i < charge.Count; i++)
			{	charge[i].Kill();	}
			charge.Clear();
		}
	}
	
	void SwitchLaser(HelperLaser laser, bool chargeStatus, bool laserStatus) {
		
		if(laser == null)
		{	return;	}
		
		// A false laserStatus disables the laser whatever chargeStatus is.
		if(!laserStatus) {
			
			laser.Disable();
			return;
		}
		
		// A scene stops game time (EnterCinematicStatus), which the laser's own charge runs on, so
		// a laser the scene has already charged fires at once.
		float chargeTime = laser.ScaleChargeTime;
		if(chargeStatus)
		{	laser.ScaleChargeTime = 0.0f;	}
		laser.Enable();
		// The charge time is restored right after Enable, so only this activation skips the charge
		// and later ones keep the normal delay.
		laser.ScaleChargeTime = chargeTime;
	}
		
	/// <summary>
	/// Returns 1 or −1 with even odds.
	/// </summary>
	float RandomDirection() {
		
		return Random.Range(0.0f, 1.0f) < 0.5f ? 1.0f : -1.0f;
	}
	
	/// <summary>
	/// Picks a point whose |x| + |y| equals maxDistance, so it lies on a diamond around the origin,
	/// with random signs. Example: maxDistance 30 and a horizontal draw of 12 give (±12, ±18, 0).
	/// </summary>
	Vector3 RandomVerticalPlanePosition(float maxDistance) {
		
		float verticalDirection = Random.Range(0.0f, 1.0f) < 0.5f ? 1.0f : -1.0f;
		float horizontalDirecton = Random.Range(0.0f, 1.0f) < 0.5f ? 1.0f : -1.0f;
		float horizontalValue = Random.Range(0.0f, maxDistance);
		float verticalValue = maxDistance - horizontalValue;
		
		return new Vector3(horizontalValue * horizontalDirecton, verticalValue * verticalDirection, 0);
	}

	// Global =========================
	
	
	
	public void EnterCinematicStatus() {
		
		// Freezes play for a scene. The background is swapped over CinematicEnterTime, effect
		// speed is zeroed, the player's input, shooting and overload are stopped, and the player
		// and each enemy are made unable to die.
		PanelData<DataStage>.i.SwitchToCinematicBackground(CinematicEnterTime);
		PanelData<DataStage>.i.effectSpeed = 0.0f;
		
		player.ControlIsActive = false;
		player.StopShooting();
		player.StopOverload();
		player.Data.CanDie = false;
		for(int i = 0; i < PanelData<DataStage>.i.EnemyList.Count; i++) {
			
			EnemyManager enemy = PanelData<DataStage>.i.EnemyList[i].gameObject.GetComponent<EnemyManager>();
			enemy.Data.CanDie = false;
		}
		
		// Bullets on screen are cleared, projectiles are switched off and running iTween tweens
		// are paused before the camera pose is stored.
		PanelData<DataCache>.i.ClearEnemyBullets(false);
		PanelData<DataCache>.i.ClearPlayerBullets();
		PanelData<DataCache>.i.ChangeProyectileStatus(false);
		iTween.Pause();
		
		ResetPosition = MainCamera.transform.position;
		ResetRotation = MainCamera.transform.rotation;
	}
	
	public void ExitCinematicStatus()
	{
		// Undoes EnterCinematicStatus. The camera snaps to the saved pose even if a return tween
		// has not reached it, and dropping _boss makes the next scene read CurrentBoss again.
		PanelData<DataStage>.i.SwitchToNormalBackground(CinematicEnterTime);
		MainCamera.transform.position = ResetPosition;
		MainCamera.transform.rotation = ResetRotation;
		_boss = null;
		
		player.ControlIsActive = true;
		player.StartShooting();
		player.Data.CanDie = true;
		for(int i = PanelData<DataStage>.i.EnemyList.Count - 1; i >= 0; i--) {
			
			EnemyManager enemy = PanelData<DataStage>.i.EnemyList[i].gameObject.GetComponent<EnemyManager>();
			enemy.Data.CanDie = true;
		}
		
		PanelData<DataCache>.i.ChangeProyectileStatus(true);
		iTween.Resume();
		PanelData<DataStage>.i.effectSpeed = 1.0f;
	}
	
	/// <summary>
	/// Sets the player on the common special point and orbits the camera around it about
	/// Vector3.back for PlayerChargeSpecialDuration seconds, counting down by Time.deltaTime; the
	/// last frame can overshoot the angle by one frame's share.
	/// </summary>
	public System.Collections.IEnumerator ShowPlayerChargeSpecial() {
		
		// Inicio el evento y me aseguro de que el disparo sea valido
		player.transform.position = CommonPlayerPositionInSpecial.position;
		MainCamera.transform.position = CommonCameraPositionInPlayerSpecial.position;
		MainCamera.transform.LookAt(CommonPlayerPositionInSpecial, Vector3.back);
		
		
		float anglePerSecond = PlayerChargeSpecialAngle / PlayerChargeSpecialDuration;
		float remainingTime = PlayerChargeSpecialDuration;
		
		while(remainingTime > 0.0f) {
			
			MainCamera.transform.RotateAround(CommonPlayerPositionInSpecial.position, Vector3.back, anglePerSecond * Time.deltaTime);
			
			remainingTime -= Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
	}
	
	/// <summary>
	/// Works like ShowPlayerChargeSpecial but for the boss. Both ships are set on their common
	/// points and turned toward each other with MeshLook, and the boss guns glow while the camera
	/// orbits (120 over 3 s is 40 degrees a second). The glows are removed at the end.
	/// </summary>
	public System.Collections.IEnumerator ShowBossChargeSpecial() {
		// Inicio el evento y me aseguro de que el disparo sea valido
		player.transform.position = CommonPlayerPositionInSpecial.position;
		boss.transform.position = CommonBossPositionInSpecial.position;
		
		EnemyManager.MeshLook(boss.transform.position, player.transform, 180);
		EnemyManager.MeshLook(player.transform.position, boss.myMesh, 0);
		
		LasersStatusBoss(boss, true, false);
		
		MainCamera.transform.position = CommonCameraPositionInBossSpecial.position;
		MainCamera.transform.LookAt(CommonBossPositionInSpecial, Vector3.back);
		
		
		float anglePerSecond = BossChargeSpecialAngle / BossChargeSpecialDuration;
		float remainingTime = BossChargeSpecialDuration;
		
		while(remainingTime > 0.0f) {
			
			MainCamera.transform.RotateAround(CommonBossPositionInSpecial.position, Vector3.back, anglePerSecond * Time.deltaTime);
			
			remainingTime -= Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		
		LasersStatusBoss(boss, false, false);
	}
	
	public System.Collections.IEnumerator ShowPlayerChallenge() {
		
		// The specials tell an offensive clear (Attacked: the player strikes back) from a defensive
		// one (Defended); which of the two the player is asked for is drawn at even odds.
		if(Random.Range(0.0f, 1.0f) < 0.5f) {
			
			yield return MANAGERS.Challenge.StartCoroutine(MANAGERS.Challenge.PrepareData(ChallengeOfensiveActionCount, ChallengeOfensiveTime, true));
		}
		else {
			
			yield return StartCoroutine(ShowPlayerChallenge(ChallengeDefensiveActionCount, ChallengeDefensiveTime));
		}
	}
	
	/// <summary>
	/// Runs the challenge in its non-offensive mode (false) with the given count and time. The
	/// outcome is left in the static ChallengeManager.result for the caller to read once this ends.
	/// </summary>
	public System.Collections.IEnumerator ShowPlayerChallenge(int actionCount, float actionTime) {
		
		yield return MANAGERS.Challenge.StartCoroutine(MANAGERS.Challenge.PrepareData(actionCount, actionTime, false));
	}
	
	
	
	
	/// <summary>
	/// Player special: after the charge orbit, builds one long path through random enemies and
	/// tweens the player along it while the camera returns to its saved pose over the same
	/// psHitDuration.
	/// </summary>
	public System.Collections.IEnumerator PlayerSpecialMove1() {
		
		// Ocultamos el jugador y preparasmos toodo
		EnterCinematicStatus();
		yield return StartCoroutine(ShowPlayerChargeSpecial());
		
		// Obtengo el centro del ataque
		Vector3 actionCenter = GetEnemiesCenter();
		Vector3 playerStartPosition = player.transform.position;
	
		// Defino los arreglos de los movimientos y los indices a golpear
		List<Vector3> actions = new List<Vector3>();
		// Counts hits per enemy index, with keys ordered by ReverseComparer.
		SortedDictionary<int, int> enemiesHit = new SortedDictionary<int, int>(new ReverseComparer<int>());
		// Strike origins fall within half the game width of the enemies' center.
		float maxDistance = DataPlayer.i.GameBounds.width / 2.0f;
		
		// psHitCount = 20 gives 20 strikes and 61 path points, counting the final return point.
		for(int i = 0; i < psHitCount; i++) {
			
			 // Random.Range with ints excludes the upper bound, so the index is always a valid
			 // enemy; the enemy list must hold at least one entry here.
			 int enemyHit = Random.Range(0, PanelData<DataStage>.i.EnemyList.Count);
			
			// Almaceno a quien golpeo en cada accion
			if(enemiesHit.ContainsKey(enemyHit)) {
				
				enemiesHit[enemyHit] = enemiesHit[enemyHit] + 1;
			}
			else {
				
				enemiesHit.Add(enemyHit, 1);
			}
			
			// Donde comienza la accion
			Vector3 actionOrigin = PanelData<DataStage>.i.GetRandomPointAroundPoint(actionCenter, maxDistance);
			Vector3 preHitPost = PanelData<DataStage>.i.EnemyList[enemyHit].position;	
			
			// The exit point mirrors the origin through the enemy, so the player passes straight
			// through it and goes on as far again. Example: origin (0, 0) and enemy (10, 5) give
			// exit (20, 10).
			Vector3 postHitPost = preHitPost + (preHitPost - actionOrigin);
			actions.Add(actionOrigin);
			actions.Add(preHitPost);
			actions.Add(postHitPost);
		}
		
		// The last point brings the player back to where the charge orbit left it.
		actions.Add(playerStartPosition);
		
		
		
		// Inicializo y Coloco la camara en su posicion de especial
		MainCamera.transform.position = PlayerSpecialA_CameraPosition.position;
		MainCamera.transform.LookAt(actionCenter, Vector3.back);
		
		// Muevo al jugador
		iTweenExtensions.MoveTo(DataPlayer.i.gameObject, actions.ToArray(), psHitDuration, 0, psHitAnimType);
		
		iTweenExtensions.MoveTo(MainCamera.gameObject, ResetPosition, psHitDuration, 0, psCameraAnimType);
		iTweenExtensions.RotateTo(MainCamera.gameObject, ResetRotation.eulerAngles, psHitDuration, 0, psCameraAnimType);
		
	
		yield return new WaitForSeconds(psHitDuration);
	
		ExitCinematicStatus();
	}
	
	/// <summary>
	/// Boss 1 special: charge, then challenge, then on anything but Failed a player charge. After
	/// that the boss, and on success the player, follow random paths around actionCenter while the
	/// lasers pulse.
	/// </summary>
	public System.Collections.IEnumerator ExecuteBOSS1_SpecialMove(bool highVersion) {
		
		// Ocultamos el jugador y preparasmos toodo
		EnterCinematicStatus();
		yield return StartCoroutine(ShowBossChargeSpecial());
		
		// Mostramos el challenge en modo especial
		yield return StartCoroutine(ShowPlayerChallenge());
		
		
		// Obtenemos el challenge response
		ChallengeManager.ChallengeResult playerResponse = ChallengeManager.result;
		
		bool playerSuccess = playerResponse != ChallengeManager.ChallengeResult.Failed;
		if(playerSuccess) {
			
			yield return StartCoroutine(ShowPlayerChargeSpecial());
		}
		
		// On success the fight centers on the game center and the player moves; on failure it
		// centers on the player, who is held at the common point.
		Vector3 actionCenter = playerSuccess ? player.GameCenter : player.transform.position;
	
	
		int hitCount = highVersion ? boos1HighHitCount : boos1LowHitCount;
		float hitDuration = highVersion ? boss1HighHitDuration : boss1LowHitDuration;
		float damageRatio = highVersion ? boss1HighDamageRatio : boss1LowDamageRatio;
		float maxDistance = player.GameBounds.width * 0.6f;
		
		float damagePerHitToBoss = player.Data.Damage * damageRatio;
		float damagePerHitToPlayer = player.Data.HullBase * damageRatio / hitCount;
		
		// Example, low version: 5 s over 10 hits gives 0.5 s per hit and a 5.5 s path, with one
		// extra leg back to the common points. The laser fires from 0.4 s to 0.6 s, then its timer
		// restarts, so a cycle lasts 0.6 s. High version: 0.4 s per hit, an 8.4 s path, firing
		// from 0.32 s to 0.48 s.
		float timePerHit = hitDuration / hitCount;
		float specialDuration = (hitCount + 1) * timePerHit;
		float activateLaserTime = timePerHit * 0.8f;
		float deactivateLaserTime = timePerHit * 1.2f;
		
		// One more point than hits: the last entries return both ships to their common special
		// points.
		Vector3[] bossPositions = new Vector3[hitCount + 1];
		Vector3[] playerPositions = new Vector3[hitCount + 1];
		for(int i = 0; i < hitCount; i++) {
			
			bossPositions[i] = PanelData<DataStage>.i.GetRandomPointAroundPoint(actionCenter, maxDistance);
			
			if(playerSuccess)
			{	playerPositions[i] = PanelData<DataStage>.i.GetRandomPointAroundPoint(actionCenter, maxDistance);	}
			else
			{	playerPositions[i] = CommonPlayerPositionInSpecial.position;	}
		}
		
		bossPositions[hitCount] = CommonBossPositionInSpecial.position;
		playerPositions[hitCount] = CommonPlayerPositionInSpecial.position;
		
		// Inicializo y Coloco la camara en su posicion de especial
		MainCamera.transform.position = BOSS1_Special_CameraPosition.position;
		MainCamera.transform.LookAt(actionCenter, Vector3.back);
		LasersStatusBoss(boss, true, false);
		
		iTweenExtensions.MoveTo(boss.gameObject, bossPositions, specialDuration, 0, boss1HitAnimType);
		
		
		if(playerSuccess) {
			
			LasersStatusPlayer(player, true, false);
			iTweenExtensions.MoveTo(player.gameObject, playerPositions, specialDuration, 0, boss1HitAnimType);
		}
		
		iTweenExtensions.MoveTo(MainCamera.gameObject, ResetPosition, specialDuration, 0, boss1CameraAnimType);
		iTweenExtensions.RotateTo(MainCamera.gameObject, ResetRotation.eulerAngles, specialDuration, 0, boss1CameraAnimType);
		
		
		// The laser loop runs for hitDuration, and the extra timePerHit wait after it matches the
		// longer specialDuration of the tweens.
		float currentLaserTime = 0.0f;
		int index = 0;
		bool isFiringLaser = false;
		while(hitDuration > 0.0f) {
			
			hitDuration -= Time.deltaTime;
			currentLaserTime += Time.deltaTime;
			
			if(index == 0) {
			
				EnemyManager.MeshLook(CommonPlayerPositionInSpecial.position, boss.myMesh, 0);
			}
			else {
			
				EnemyManager.MeshLook(playerPositions[index - 1], boss.myMesh, 0);
			}
			
			if(playerSuccess) {
				
				EnemyManager.MeshLook(boss.transform.position, player.transform, 180);
			}
			
			// The isFiringLaser flag lets each threshold act once per cycle, and turning off also
			// zeroes the timer to start the next cycle.
			if(currentLaserTime >= activateLaserTime && !isFiringLaser) {
				
				isFiringLaser = true;
				LasersStatusBoss(boss, true, true);
				
				if(playerSuccess) {
						
					LasersStatusPlayer(player, true, true);
				}
			}
			
			if(currentLaserTime >= deactivateLaserTime && isFiringLaser) {
				
				isFiringLaser = false;
				currentLaserTime = 0.0f;
				LasersStatusBoss(boss, true, false);
				
				if(playerSuccess) {
						
					LasersStatusPlayer(player, true, false);
				}
			}
                
			yield return new WaitForEndOfFrame();
		}
		
		yield return new WaitForSeconds(timePerHit);
	
		// The glows and lasers of both ships are removed and the player is turned to face up
		// before control returns.
		LasersStatusBoss(boss, false, false);
		LasersStatusPlayer(player, false, false);
		EnemyManager.MeshLook(player.transform.position + Vector3.up, player.transform, 180);

		ExitCinematicStatus();
	}
	
	/// <summary>
	/// Boss 2 special: one missile per hit flies a four-point path from the boss to the player. On
	/// success the player dodges one step per missile, and an Attacked result adds a counter strike
	/// at the boss.
	/// </summary>
	public System.Collections.IEnumerator ExecuteBOSS2_SpecialMove(bool highVersion) {
		
		// Ocultamos el jugador y preparasmos toodo
		EnterCinematicStatus();
		yield return StartCoroutine(ShowBossChargeSpecial());
		
		// Mostramos el challenge en modo especial
		yield return StartCoroutine(ShowPlayerChallenge());
		
		
		// Obtenemos el challenge response
		ChallengeManager.ChallengeResult playerResponse = ChallengeManager.result;
		
		bool playerSuccess = playerResponse != ChallengeManager.ChallengeResult.Failed;
		if(playerSuccess) {
			
			yield return StartCoroutine(ShowPlayerChargeSpecial());
		}
		
		Vector3 actionCenter = playerSuccess ? player.GameCenter : player.transform.position;
	
	
		int hitCount = highVersion ? boss2HighHitCount : boss2LowHitCount;
		float hitDuration = highVersion ? boss2HighHitDuration : boss2LowHitDuration;
		float damageRatio = highVersion ? boss2HighDamageRatio : boss2LowDamageRatio;
		
		float damagePerHitToBoss = player.Data.Damage * damageRatio;
		float damagePerHitToPlayer = player.Data.HullBase * damageRatio / hitCount;
		
		Vector3[][] missilePositions = new Vector3[hitCount][];
		Vector3[] playerPositions = new Vector3[hitCount];
		SwarmItem[] missileList = new SwarmItem[hitCount];
		for(int i = 0; i < hitCount; i++) {
			
			missilePositions[i] = new Vector3[4];
			// Missile path: 25 above the boss, then a point 30 away on the boss's right/forward
			// plane, then the player's spot (the start position for the first missile, otherwise
			// the previous dodge target), then 30 below that spot.
			missilePositions[i][0] = boss.myMesh.position + Vector3.up * 25;
			Vector3 offSet = RandomVerticalPlanePosition(30);
			missilePositions[i][1] = boss.myMesh.position + boss.myMesh.right * offSet.x + boss.myMesh.forward * offSet.y;

			// On failure every dodge target is the current position, so the player stays put; on
			// success each target lies 5 away on the player's right/forward plane.
			if(!playerSuccess)
			{	playerPositions[i] = player.transform.position;		}
			else {
				
				offSet = RandomVerticalPlanePosition(5);
				playerPositions[i] = player.transform.position + player.transform.right * offSet.x + player.transform.forward * offSet.y;
			}
			
			if(i == 0)	{	missilePositions[i][2] = player.transform.position;	}
			else		{	missilePositions[i][2] = playerPositions[i - 1];	}
			
			missilePositions[i][3] = missilePositions[i][2] + Vector3.down * 30;
		}

		// Inicializo y Coloco la camara en su posicion de especial
		MainCamera.transform.position = BOSS2_Special_CameraPosition.position;
		MainCamera.transform.LookAt(actionCenter, Vector3.back);
		
		
		for(int i = 0; i < hitCount; i++)
		{
			SwarmItem sItem = PanelData<DataCache>.i.EnemyBullets.ActivateItem((int)DataCache.EnemyBulletType.BossStarMissle);
			sItem.transform.position = boss.myMesh.position;
			missileList[i] = sItem;
			
			// Flight time grows by boss2MissileDelay per missile, so the arrivals are spaced like
			// the dodges below. Example, low version: 5.15 s, 5.40 s, 5.65 s and so on.
			iTween.MoveTo(sItem.gameObject, iTween.Hash(
				"path", 		missilePositions[i],
				"time",			hitDuration + (i * boss2MissileDelay) + 0.15f,
				"delay",		0.0f,
				"easetype",		"easeInQuad",
				"orienttopath",	true,
				"looktime",		0.1f
				));
		}

		// Except after Attacked, the camera starts returning at hitDuration and takes one delay
		// per missile: 15 × 0.25 = 3.75 s in the low version.
		if(playerResponse != ChallengeManager.ChallengeResult.Attacked) {
		
			float cameraTime = hitCount * boss2MissileDelay;
			iTweenExtensions.MoveTo(MainCamera.gameObject, ResetPosition, cameraTime, hitDuration, boss2CameraAnimType);
			iTweenExtensions.RotateTo(MainCamera.gameObject, ResetRotation.eulerAngles, cameraTime, hitDuration, boss2CameraAnimType);
		}
		
		// The scene resumes just before the first arrival: after 4.35 s of 5 on failure, 4 s on
		// success.
		if(!playerSuccess) {
			
			yield return new WaitForSeconds(hitDuration * 0.87f);
		}
		else {
			
			yield return new WaitForSeconds(hitDuration * 0.8f);
		}
		
		// One step every boss2MissileDelay: on success the player moves to the next dodge target;
		// on failure missile i is killed instead.
		for(int i = 0; i < hitCount; i++) {
			
			if(playerSuccess) {
			
				iTweenExtensions.MoveTo(player.gameObject, playerPositions[i], boss2MissileDelay, 0.0f, boss2HitAnimType);
			}
			else
			{
				missileList[i].Kill();
			}
			
			yield return new WaitForSeconds(boss2MissileDelay);
		}
		
		if(playerResponse == ChallengeManager.ChallengeResult.Attacked) {
			
			Vector3 bDistance = boss.transform.position - player.transform.position;
			// preHitPosition works out to 5 below the boss, since player + (boss − player) is the
			// boss position; the strike then carries on 40 further up.
			Vector3 preHitPosition = player.transform.position + bDistance - (Vector3.up * 5.0f);
			Vector3 postHitPosition = preHitPosition + (Vector3.up * 40.0f);
			float postHitTime = 2.0f * boss2CounterHitDelay;	
			
			iTweenExtensions.MoveTo(player.gameObject, preHitPosition, boss2CounterDuration, 0, EaseType.easeInQuad);
			// The rise is delayed by boss2CounterDuration so it starts when the approach ends, and
			// it lasts half of boss2CounterHitDuration (0.125 s).
			iTweenExtensions.MoveTo(player.gameObject, postHitPosition, boss2CounterHitDuration / 2.0f, boss2CounterDuration, EaseType.linear);
			
			for(int i = 0; i < hitCount; i++)
			{
				missileList[i].Kill();
			}
			
			yield return new WaitForSeconds(boss2CounterDuration);
		
			MainCamera.transform.position = BOSS2_Reprisal_CameraPosition.position;
			MainCamera.transform.LookAt(boss.transform.position, Vector3.back);
			yield return new WaitForSeconds(postHitTime);
			yield return new WaitForSeconds(3.0f);
			iTweenExtensions.MoveTo(player.gameObject, CommonPlayerPositionInSpecial.position, postHitTime, 0, EaseType.easeOutSine);
			
			// With postHitTime at 0.1 s, the player returns in 0.1 s while the camera moves back
			// over 1 s and turns back over 1.2 s.
			iTweenExtensions.MoveTo(MainCamera.gameObject, ResetPosition, postHitTime * 10.0f, 0, boss2CameraAnimType);
			iTweenExtensions.RotateTo(MainCamera.gameObject, ResetRotation.eulerAngles, postHitTime * 12.0f, 0, boss2CameraAnimType);
		}

		LasersStatusBoss(boss, false, false);
		LasersStatusPlayer(player, false, false);
		EnemyManager.MeshLook(player.transform.position + Vector3.up, player.transform, 180);

		ExitCinematicStatus();
	}

	/// <summary>
	/// Boss 3 special: a shot marker travels from the boss's first gun to below the boss on
	/// failure, or to just above the player otherwise. The high version adds a second challenge
	/// round shown from views beside the boss.
	/// </summary>
	public System.Collections.IEnumerator ExecuteBOSS3_SpecialMove(bool highVersion) {
		
		// Ocultamos el jugador y preparasmos toodo
		EnterCinematicStatus();
		yield return StartCoroutine(ShowBossChargeSpecial());
		
		// Mostramos el challenge en modo especial
		yield return StartCoroutine(ShowPlayerChallenge());
		
		
		// Obtenemos el challenge response
		ChallengeManager.ChallengeResult playerResponse = ChallengeManager.result;
		
		bool playerSuccess = playerResponse != ChallengeManager.ChallengeResult.Failed;
		
		// The current boss must be an EnemyManagerBoss3, since the cast result is used directly.
		EnemyManagerBoss3 boss3 = boss as EnemyManagerBoss3;
		
		float remainingTime = boss3LowHitDuration;
		// Targets: 120 below the boss for a miss, 4 above the player for a block, and 7 below the
		// boss for the strike back.
		Vector3 failPosition = boss3.transform.position + Vector3.down * 120.0f;
		Vector3 defendPosition = player.transform.position + Vector3.up * 4.0f;
		Vector3 attackPosition = boss3.transform.position + Vector3.down * 7.0f;
		
		BOSS3_Special_HitPoint.position = boss3.AIs[0].GunPosition.position;
		// The camera sits 30 right of and 10 back from the player. On success it tracks the marker
		// each frame; otherwise it stays aimed at the block point.
		MainCamera.transform.position = player.transform.position + Vector3.right * 30.0f + Vector3.back * 10.0f;
		
		if(playerSuccess) {
			
			MainCamera.transform.LookAt(BOSS3_Special_HitPoint.position, Vector3.back);
		}
		else {
			
			MainCamera.transform.LookAt(defendPosition, Vector3.back);
		}
		
		if(!playerSuccess) {
			
			iTweenExtensions.MoveTo(BOSS3_Special_HitPoint.gameObject, failPosition, remainingTime, 0, EaseType.linear);
		}
		else {
			
			iTweenExtensions.MoveTo(BOSS3_Special_HitPoint.gameObject, defendPosition, remainingTime, 0, EaseType.linear);
		}
		
		while(remainingTime > 0.0f) {
			
			remainingTime -= Time.deltaTime;
			
			if(playerSuccess) {
				
				MainCamera.transform.LookAt(BOSS3_Special_HitPoint.position, Vector3.back);
			}
			
			yield return new WaitForEndOfFrame();
		}
		
		// Both branches wait the same hit time before going on.
		if(playerResponse == ChallengeManager.ChallengeResult.Failed) {
			
			yield return new WaitForSeconds(boss3_HitDuration);
		}
		else {
			
			yield return new WaitForSeconds(boss3_HitDuration);
			
			if(playerResponse == ChallengeManager.ChallengeResult.Attacked) {
				
				// Attacked sends the marker back up to just below the boss with a bounce while the
				// camera rises 50, both over 3 s.
				iTweenExtensions.MoveTo(BOSS3_Special_HitPoint.gameObject, attackPosition, boss3LowHitDuration * 2.0f, 0, EaseType.easeInOutBounce);
				iTweenExtensions.MoveTo(MainCamera.gameObject, MainCamera.transform.position + Vector3.up * 50.0f, boss3LowHitDuration * 2.0f, 0, EaseType.easeInOutSine);
				yield return new WaitForSeconds(boss3LowHitDuration * 2.0f);
			}
			
			if(highVersion) {
				
				// High version: two views beside the boss, first on its right and then on its
				// left, each held for a timed loop plus 2 s.
				MainCamera.transform.position = boss3.transform.position + Vector3.right * 20.0f + Vector3.down * 15.0f + Vector3.back * 15.0f;
				remainingTime = 2.0f;
				while(remainingTime > 0.0f) {
					
					remainingTime -= Time.deltaTime;
					yield return new WaitForEndOfFrame();
				}
				
				yield return new WaitForSeconds(1.0f);
				yield return new WaitForSeconds(1.0f);
				
				MainCamera.transform.position = boss3.transform.position + Vector3.left * 20.0f + Vector3.down * 15.0f + Vector3.back * 15.0f;
				remainingTime = boss3LowHitDuration;
				while(remainingTime > 0.0f) {
					
					remainingTime -= Time.deltaTime;
					yield return new WaitForEndOfFrame();
				}
				
				yield return new WaitForSeconds(1.0f);
				yield return new WaitForSeconds(1.0f);
				
				// Mostramos el challenge en modo especial
				yield return StartCoroutine(ShowPlayerChallenge());
				
				// Obtenemos el challenge response
				playerResponse = ChallengeManager.result;
				// The second challenge replaces the first result, so all later choices use the new
				// outcome.
				playerSuccess = playerResponse != ChallengeManager.ChallengeResult.Failed;
				
				MainCamera.transform.position = player.transform.position + Vector3.right * 30.0f + Vector3.back * 10.0f;
				remainingTime = boss3LowHitDuration;
				// The marker starts this round from wherever the first round left it and is sent
				// to the block point whatever the new result.
				iTweenExtensions.MoveTo(BOSS3_Special_HitPoint.gameObject, defendPosition, remainingTime, 0, EaseType.linear);
				
				while(remainingTime > 0.0f) {
					
					remainingTime -= Time.deltaTime;
					
					if(playerSuccess) {
						
						MainCamera.transform.LookAt(BOSS3_Special_HitPoint.position, Vector3.back);
					}
					
					yield return new WaitForEndOfFrame();
				}
				
				yield return new WaitForSeconds(boss3LowHitDuration);
				
				if(playerResponse == ChallengeManager.ChallengeResult.Failed) {
					
					iTweenExtensions.MoveTo(BOSS3_Special_HitPoint.gameObject, failPosition, boss3LowHitDuration / 2.0f, 0, EaseType.linear);
					yield return new WaitForSeconds(boss3_HitDuration);
				}
				else if(playerResponse == ChallengeManager.ChallengeResult.Defended) {
					
					yield return new WaitForSeconds(boss3_HitDuration * 2.0f);
				}
				else if(playerResponse == ChallengeManager.ChallengeResult.Attacked) {
					
					iTweenExtensions.MoveTo(BOSS3_Special_HitPoint.gameObject, attackPosition, boss3LowHitDuration * 2.0f, 0, EaseType.easeInOutBounce);
					iTweenExtensions.MoveTo(MainCamera.gameObject, MainCamera.transform.position + Vector3.up * 50.0f, boss3LowHitDuration * 2.0f, 0, EaseType.easeInOutSine);
					yield return new WaitForSeconds(boss3LowHitDuration * 2.0f);
					iTweenExtensions.MoveTo(BOSS3_Special_HitPoint.gameObject, attackPosition + Vector3.up * 50.0f, boss3LowHitDuration / 2.0f, 0, EaseType.easeInOutBounce);
				}
			}
			else if(playerResponse == ChallengeManager.ChallengeResult.Attacked) {
				
				// attackPosition plus 50 up lands 43 above the boss's starting position.
				iTweenExtensions.MoveTo(BOSS3_Special_HitPoint.gameObject, attackPosition + Vector3.up * 50.0f, boss3LowHitDuration / 2.0f, 0, EaseType.easeInOutBounce);
			}
		}
		
		// The camera returns over 1.5 s and the two waits add up to 2.1 s, so the tween ends
		// before ExitCinematicStatus snaps the pose.
		iTweenExtensions.MoveTo(MainCamera.gameObject, ResetPosition, boss3LowHitDuration, 0, EaseType.easeInOutSine);
		iTweenExtensions.RotateTo(MainCamera.gameObject, ResetRotation.eulerAngles, boss3LowHitDuration, 0, EaseType.easeInOutSine);
		
		yield return new WaitForSeconds(boss3LowHitDuration * 0.9f);
		yield return new WaitForSeconds(boss3LowHitDuration * 0.5f);
		
		ExitCinematicStatus();
	}
	
	/// <summary>
	/// Sets each entry of AnimPlayerDisable, with its children, active or inactive.
	/// </summary>
	void StatusRealPlayerForAnimation(bool status) {
		for(int i = 0; i < AnimPlayerDisable.Length; i++)
		{
			AnimPlayerDisable[i].SetActiveRecursively(status);
		}
	}
	/// <summary>
	/// Boss 4 entry hook: the player is eased to AnimPlayerPosition over 2 s and a boss part taken
	/// from the enemy pool is placed at its marker. The coroutine ends at once, without waiting for
	/// the tween.
	/// </summary>
	public System.Collections.IEnumerator BOSS403_ENTER()
	{
		iTweenExtensions.MoveTo(player.gameObject, AnimPlayerPosition.position, 2.0f, 0, EaseType.easeInOutSine);
		
		SwarmItem sItem = PanelData<DataCache>.i.Enemies.ActivateItem((int)DataCache.EnemyType.BOSS_4A);
		sItem.transform.position = BOSS_4A_Position.position;
		
		yield break;
	}
	public System.Collections.IEnumerator BOSS403_EXIT()
	{
		yield break;
	}
	
	
	public System.Collections.IEnumerator BOSS406_ENTER()
	{
		iTweenExtensions.MoveTo(player.gameObject, AnimPlayerPosition.position, 2.0f, 0, EaseType.easeInOutSine);
		
		SwarmItem sItem = PanelData<DataCache>.i.Enemies.ActivateItem((int)DataCache.EnemyType.BOSS_4B);
		sItem.transform.position = BOSS_4B_Position.position;
		
		yield break;	
	}
	public System.Collections.IEnumerator BOSS406_EXIT()
	{
		yield break;
	}
	
	public System.Collections.IEnumerator BOSS409_ENTER()
	{
		iTweenExtensions.MoveTo(player.gameObject, AnimPlayerPosition.position, 2.0f, 0, EaseType.easeInOutSine);
		
		SwarmItem sItem = PanelData<DataCache>.i.Enemies.ActivateItem((int)DataCache.EnemyType.BOSS_4C);
		sItem.transform.position = BOSS_4C_Position.position;
		
		yield break;
		
	}
	public System.Collections.IEnumerator BOSS409_EXIT()
	{
		yield break;
	}
	/// <summary>
	/// Unlike the other entry hooks, this one does not move the player.
	/// </summary>
	public System.Collections.IEnumerator BOSS410_ENTER()
	{
		SwarmItem sItem = PanelData<DataCache>.i.Enemies.ActivateItem((int)DataCache.EnemyType.BOSS_4S);
		sItem.transform.position = BOSS_4S_Position.position;
		
		yield break;
	}
	/// <summary>
	/// Exit of the last boss 4 part: the player is eased to its animation point, the near clip
	/// plane is set on DataCamera's camera, and a boss explosion scaled 20 times plays at AnimBoss.
	/// </summary>
	public System.Collections.IEnumerator BOSS410_EXIT()
	{
		iTweenExtensions.MoveTo(player.gameObject, AnimPlayerPosition.position, 2.0f, 0, EaseType.easeInOutSine);
		
		PanelData<DataCamera>.i.mainCamera.nearClipPlane = 0.3f;
		
		EffectOneShoot effect = PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.EffectType.Explosion_Enemy_Boss) as EffectOneShoot;
		effect.Scale = new Vector3(20.0f, 20.0f, 20.0f);
		effect.Reset(AnimBoss.transform.position);
		
		// BOSS_5 comes in only in Campaign: it drops from 60 above the game center to the center
		// over 5 s while the player moves 40 below it, and after those 5 s its Move starts. Other
		// game types end here.
		if(PanelData<DataStage>.i.CurrentGameType == DataStage.GameType.Campaign)
		{
			SwarmItem newBoss = PanelData<DataCache>.i.Enemies.ActivateItem((int)DataCache.EnemyType.BOSS_5);
			newBoss.transform.position = DataPlayer.i.GameCenter + (Vector3.up * 60.0f);
			
			iTweenExtensions.MoveTo(newBoss.gameObject, DataPlayer.i.GameCenter, 5.0f, 0, EaseType.easeOutSine);
			iTweenExtensions.MoveTo(DataPlayer.i.gameObject, DataPlayer.i.GameCenter + (Vector3.down * 40.0f), 5.0f, 0, EaseType.easeInOutSine);
			yield return new WaitForSeconds(5.0f);
			
			newBoss.gameObject.GetComponent<EnemyManagerBoss5>().Move();
		}
	}
	
	/// <summary>
	/// Parks AnimBoss at a fixed point with no rotation and deactivates it and its children.
	/// </summary>
	public void ResetBoss4PositionAndStatus() 
	{
		AnimBoss.transform.position = new Vector3(0.0f, 1500.0f, 91.0f);
		AnimBoss.transform.rotation = Quaternion.Euler(0,0,0);
		AnimBoss.SetActiveRecursively(false);
	}
}
