/*
 * Drives the player ship. Touch drags and joystick axes move it inside a rectangle derived from
 * the screen, and taps and the laser button trigger the overload laser. While shooting is enabled,
 * two coroutines fire weapon volleys and homing counters. PrepareData sets up the play area, the
 * stats and the damage cap, then switches controls on. After that, Update ticks the disable timer,
 * bonuses and joystick input each frame while the stage plays. Enemy bullets and pickups arrive
 * through CollisionDetected, which sends them to hull damage, shield absorption or bonus handling,
 * all working on the shared Data stats and the LaserOverLoad state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
/**
 * Player Data contains all the visual information and status of the players behaviour
 **/
public class DataPlayer : HelperHitEntity {

	/// <summary>
	/// Set in Awake to the running instance. DisablePlayer and GetBullet read through it, so Awake
	/// must have run before they are called.
	/// </summary>
	public static DataPlayer i;


	//Shooting Data
	private const float BASE_DOUBLE_TAP_MIN_DELAY = 0.1f;
	/// <summary>
	/// A second tap counts as a double tap only when it comes strictly between 0.1 and 0.4 seconds
	/// after the previous tap, measured in Time.fixedTime.
	/// </summary>
	private const float BASE_DOUBLE_TAP_MAX_DELAY = 0.4f;
	
	private const string H_AXIS = "Horizontal";
	private const string V_AXIS = "Vertical";
	private const string B_SLOW = "Slow";
	private const string B_LASER = "Laser";
	
	/// <summary>
	/// Joystick moves use the raw axis value times this speed, times 0.25 while the slow button is
	/// held. Full deflection gives 3, or 0.75 when slowed, before screen-to-world scaling.
	/// </summary>
	private const float BASE_JOY_SPEED = 3.0f;
	private const float BASE_JOY_SLOW_RATIO = 0.25f;
	private const float BASE_STATS_SCALE = 1.0f;
	/// <summary>
	/// Screen-pixel insets used by CalculateGameArea: the play rectangle starts 1 pixel in from
	/// each side and 35 pixels in from the top and bottom.
	/// </summary>
	private const float SCREEN_VERTICAL_MARGIN = 35f;
	private const float SCREEN_HORIZONTAL_MARGIN = 1f;
	
	/// <summary>
	/// Base seconds between volleys. GetActualCooldown scales it by the weapon level's modifier and
	/// the stats' cooldown ratio.
	/// </summary>
	private const float BASE_SHOOT_TIME = 0.7f;
	
	//Controls
	private bool _controlIsActive;
	public Transform myLeftHelper;
	public Transform myRightHelper;
	
	//Collision
	public RaycastCollisionManager CollisionManager;
	
	/// <summary>
	/// Time.fixedTime of the previous finger-down, which the tap handler compares against to tell
	/// double and quick taps apart. 0 means no recent tap.
	/// </summary>
	private float lastFingerDown;
	public float Sensibility = 1.5f;
	
	//Bounds
	public float GameDepthPlane;
	/// <summary>
	/// World-space play rectangle built by CalculateGameArea. Movement is clamped inside it, and
	/// the four lazy bounds extend it by the stage tolerances.
	/// </summary>
	public Rect GameBounds = new Rect(0,0,0,0);
	/// <summary>
	/// World units moved per screen pixel of drag, already multiplied by Sensibility.
	/// </summary>
	private float ScreenToWorldProportion;
	/// <summary>
	/// -1 marks a bound as not yet computed. The getters fill it on first read, and
	/// CalculateGameArea resets all four.
	/// </summary>
	private float leftBound = -1f;
	private float rightBound = -1f;
	private float topBound = -1f;
	private float bottomBound = -1f;
	
	public Transform GunPosition;
	public GameObject myModel;
	
	//Overload
	private const float BASE_OL_CHECK_TIME = 0.033333335f;
	private const float BASE_OL_SHOOT_CHARGE_DURATION = 0.0f;
	private const float BASE_OL_EXTRA_DURATION = 0.8f;
	private const int BASE_OL_CHARGE_REDUCTION = 1;
	public HelperLaser LaserOverLoad;
	
	private EffectLoop[] ShootingEffects; 
	public bool ShootingEnabled = false;
	/// <summary>
	/// When true, NewBullet spawns counters through LaserOverLoad instead of straight bullets.
	/// </summary>
	public bool AltShoot = false;
	/// <summary>
	/// Set by BeenCharged once filled energy reaches the special ratio, and cleared by
	/// RefreshPlayerData. FireLaser needs it unless debug mode is on.
	/// </summary>
	public bool CanFireOverload = false;
	/// <summary>
	/// Cleared by PauseShooting. Both shooting coroutines keep running but skip firing while it is
	/// false.
	/// </summary>
	public bool CanShoot = true;
	/// <summary>
	/// Seconds left before the next volley may start. Shoot sets it after each volley and counts it
	/// down by stage elapsed time.
	/// </summary>
	public float remainingCooldown = 0f;
	//Power ups
	private float localCooldownModifier = 1f;
	private const float BASE_LASER_DAMAGE_MODIFIER = 4f;
	private const float BASE_FOCUSED_DAMAGE_MODIFIER = 0.5f;
	private const float BASE_MULTILASER_DAMAGE_MODIFIER = -0.5f;
	private const float BASE_REINFORCED_DAMAGE_MODIFIER = 0.25f;
	private const float BASE_DISRUPTOR_DAMAGE_MODIFIER = -0.1f;
	private const float BASE_CHARGED_DAMAGE_MODIFIER = 0.25f;
	private const float BASE_ABSORPTION_TIME_REDUCTION = 0.7f;
	private const float BASE_ABSORPTION_RATE = 0.1f;
	private const float BASE_ABSORPTION_AMMOUNT = 3f;
	//Cameras FX
	public Vector3 HitShakeAmmount = new Vector3(1f, 1f, 1f);
	public float HitShakeDuration = 0.5f;
	//GRIDS
	private const string GRID_HULL = "HULL";
	private const string GRID_SMALL = "SHIELD";
	private const string GRID_BIG = "SHIELD_BIG";

	//Max Damage
	public float maxDamagePerHit;
	
	/// <summary>
	/// Subscribes or unsubscribes the three gesture handlers only when the value actually changes.
	/// Repeated sets therefore never register a handler twice or remove one that was never added.
	/// </summary>
	public bool ControlIsActive {
		get {
			return _controlIsActive;
		}
		set {
			if (_controlIsActive && !value) {
				//Unregister Control Actions
				FingerGestures.OnFingerDragMove -= HandleFingerGesturesOnFingerDragMove;
				FingerGestures.OnFingerDown -= HandleFingerGesturesOnFingerDown;
				FingerGestures.OnFingerSwipe -= HandleFingerGesturesOnFingerSwipe;
			} else if (!_controlIsActive && value) {
				FingerGestures.OnFingerDragMove += HandleFingerGesturesOnFingerDragMove;
				FingerGestures.OnFingerDown += HandleFingerGesturesOnFingerDown;
				FingerGestures.OnFingerSwipe += HandleFingerGesturesOnFingerSwipe;
			}

			_controlIsActive = value;
		}
	}
	
	/// <summary>
	/// Registered with the gesture events but empty, so swipes have no effect.
	/// </summary>
	void HandleFingerGesturesOnFingerSwipe (int fingerIndex, Vector2 startPos, FingerGestures.SwipeDirection direction, float velocity)
	{
	
	}
	
	/// <summary>
	/// Resets the tap clock so the next tap cannot be read as a double tap.
	/// </summary>
	public void ClearTaps() {
		lastFingerDown = 0;
	}
	
	/// <summary>
	/// Compares this tap with the last one. A gap of 0.25 s fires the laser, a gap of 0.05 s
	/// toggles AltShoot, and any other gap, including exactly 0.1 or 0.4, only records the time.
	/// Ignored while paused.
	/// </summary>
	void HandleFingerGesturesOnFingerDown (int fingerIndex, Vector2 fingerPos)
	{
		if (PanelData<DataStage>.i.GameIsPaused) return;
		float time = Time.fixedTime;
		if (time - lastFingerDown < BASE_DOUBLE_TAP_MAX_DELAY && time - lastFingerDown > BASE_DOUBLE_TAP_MIN_DELAY) {
			//Double tap, shoot overload
			FireLaser();
			ClearTaps();
		} else if (time - lastFingerDown < BASE_DOUBLE_TAP_MIN_DELAY) {
			//Triple Tap, Change Alt shoot
			AltShoot = !AltShoot;
			ClearTaps();
		}
		// Stores this tap's time after either branch, so the next tap is measured from this one.
		lastFingerDown = time;
	}
	
	void HandleFingerGesturesOnFingerDragMove (int fingerIndex, Vector2 fingerPos, Vector2 delta)
	{
		MoveShip(delta);
	}

	/// <summary>
	/// Called every Update. Keyboard or joystick input moves the ship the same way a drag does.
	/// Holding the laser button retries FireLaser each frame, which only acts when the laser is
	/// idle.
	/// </summary>
	void UpdateControls() {
		if (!ControlIsActive) return;
		
		MoveShip(new Vector2(Input.GetAxis(H_AXIS), Input.GetAxis(V_AXIS)) * BASE_JOY_SPEED * (Input.GetButton(B_SLOW)?BASE_JOY_SLOW_RATIO:1.0f));
		
		if (Input.GetButton(B_LASER)) {
			FireLaser();
		}
	}
	
	/// <summary>
	/// Starts the overload only if it is not already firing and energy allows it, or debug mode is
	/// set. The false argument makes it a normal overload rather than an extra one.
	/// </summary>
	private void FireLaser() {
		if (LaserOverLoad.IsFiring == false) {
			if (CanFireOverload || PanelData<DataGame>.i.Debug) FireOverload(false);
		}
	}
	
	/// <summary>
	/// Scales the delta to world units, adds it to the current position and clamps each axis to
	/// GameBounds; z never changes. While disabled, the delta is first reduced by the disabled
	/// speed factor. Example: a 10-pixel drag with a proportion of 0.03 moves 0.3 units.
	/// </summary>
	private void MoveShip(Vector2 Delta) {
		if (PanelData<DataStage>.i.GameIsPaused) return;
		if (Data.DisabledTime > 0) Delta *= EntityData.SpeedOnDisabled;
		myT.position = new Vector3(Mathf.Clamp(myT.position.x + Delta.x * ScreenToWorldProportion, GameBounds.xMin, GameBounds.xMax), Mathf.Clamp(myT.position.y + Delta.y * ScreenToWorldProportion, GameBounds.yMin, GameBounds.yMax), myT.position.z);
	}
	
	/// <summary>
	/// Lies outside the play rectangle by the stage tolerance and is computed lazily from
	/// GameBounds. Call CalculateGameArea first, or the value derives from an empty rectangle and
	/// stays cached until the next reset.
	/// </summary>
	public float RightBound {
		get {
			if (rightBound == -1) {
				rightBound = GameBounds.xMax + DataStage.BASE_GAMEBOUND_RIGHT_TOLERANCE;
			}
			return rightBound;
		}
	}

	public float LeftBound {
		get {
			if (leftBound == -1) {
				leftBound = GameBounds.xMin - DataStage.BASE_GAMEBOUND_LEFT_TOLERANCE;
			}
			return leftBound;
		}
	}

	public float TopBound {
		get {
			if (topBound == -1) {
				topBound = GameBounds.yMax + DataStage.BASE_GAMEBOUND_TOP_TOLERANCE;
			}
			return topBound;
		}
	}

	public float BottomBound {
		get {
			if (bottomBound == -1) {
				// Unlike the other three bounds, which use a 15-unit margin, the bottom bound
				// keeps 35 units, to make room for the bottom bar.
				bottomBound = GameBounds.yMin - DataStage.BASE_GAMEBOUND_BOTTOM_TOLERANCE;
			}
			return bottomBound;
		}
	}

	/// <summary>
	/// Centre of the play rectangle at the ship's depth plane.
	/// </summary>
	public Vector3 GameCenter {
		get {
			return new Vector3(GameBounds.center.x, GameBounds.center.y, GameDepthPlane);
		}
	}

	
	/// <summary>
	/// On the static instance, turns off controls, stops the shooting coroutines and effects, and
	/// shuts the overload laser.
	/// </summary>
	public static void DisablePlayer() {
		i.ControlIsActive = false;
		i.StopShooting();
		i.StopOverload();
	}
	
	/// <summary>
	/// Starts both firing coroutines once. A second call while enabled returns early, and each
	/// coroutine also refuses to run twice in parallel.
	/// </summary>
	public void StartShooting() {
		if (ShootingEnabled) return;
		ShootingEnabled = true;
		StartCoroutine(Shoot());
		StartCoroutine(AutoShoot());
	}
	
	/// <summary>
	/// Kills any current looping effects, then builds new ones for the given weapon level, attached
	/// to the gun and helper transforms.
	/// </summary>
	public void ResetShootingEffects(int weaponModel) {
		if (ShootingEffects != null) {
			for(int i = 0; i < ShootingEffects.Length; i++) ShootingEffects[i].Kill();
		}
		ShootingEffects = null;
		EffectLoop eff = null;
		// Levels 1-2 use one gun effect, levels 3-4 add helper effects, and levels 5-7 use the normal
		// shooting effect on all three points. Any other level leaves ShootingEffects null.
		switch(weaponModel) {
		case 1:
		case 2:
			ShootingEffects = new EffectLoop[1];
			eff = PanelData<DataCache>.i.Effects.ActivateItem((int) DataCache.EffectType.Player_Shooting_Effect_Slow) as EffectLoop;
			eff.Relocate(GunPosition);
			ShootingEffects[0] = eff;
			break;
		case 3:
		case 4:
			ShootingEffects = new EffectLoop[3];
			eff = PanelData<DataCache>.i.Effects.ActivateItem((int) DataCache.EffectType.Player_Shooting_Effect_Normal) as EffectLoop;
			eff.Relocate(GunPosition);
			ShootingEffects[0] = eff;
			eff = PanelData<DataCache>.i.Effects.ActivateItem((int) DataCache.EffectType.Player_Shooting_Effect_Slow) as EffectLoop;
			eff.Relocate(myLeftHelper);
			ShootingEffects[1] = eff;
			eff = PanelData<DataCache>.i.Effects.ActivateItem((int) DataCache.EffectType.Player_Shooting_Effect_Slow) as EffectLoop;
			eff.Relocate(myRightHelper);
			ShootingEffects[2] = eff;
			break;
		case 5:
		case 6:
		case 7:
			ShootingEffects = new EffectLoop[3];
			eff = PanelData<DataCache>.i.Effects.ActivateItem((int) DataCache.EffectType.Player_Shooting_Effect_Normal) as EffectLoop;
			eff.Relocate(GunPosition);
			ShootingEffects[0] = eff;
			eff = PanelData<DataCache>.i.Effects.ActivateItem((int) DataCache.EffectType.Player_Shooting_Effect_Normal) as EffectLoop;
			eff.Relocate(myLeftHelper);
			ShootingEffects[1] = eff;
			eff = PanelData<DataCache>.i.Effects.ActivateItem((int) DataCache.EffectType.Player_Shooting_Effect_Normal) as EffectLoop;
			eff.Relocate(myRightHelper);
			ShootingEffects[2] = eff;
			break;
		}
	}
	
	/// <summary>
	/// Kills the effects but leaves the array in place; ResetShootingEffects is what replaces it.
	/// </summary>
	public void CancelShootingEffects() {
		if (ShootingEffects != null) {
			for(int i = 0; i < ShootingEffects.Length; i++) ShootingEffects[i].Kill();
		}
	}
	
	/// <summary>
	/// Clears ShootingEnabled, which ends both coroutine loops when they next test it. It then
	/// stops them by name and kills the effects.
	/// </summary>
	public void StopShooting() {
		if (!ShootingEnabled) return;
		ShootingEnabled = false;
		StopCoroutine("Shoot");
		StopCoroutine("AutoShoot");
		CancelShootingEffects();
	}
	
	/// <summary>
	/// Only blocks new volleys; a volley already in progress still finishes its remaining bursts.
	/// </summary>
	public void PauseShooting() {
		CanShoot = false;
	}
	
	public void ResumeShooting() {
		CanShoot = true;
	}
	
	public void StopOverload() {
		LaserOverLoad.Disable();
	}
	
	/// <summary>
	/// true marks an extra overload, as used by the last-chance shield in BeenHit.
	/// </summary>
	public void FireOverload(bool isExtraOL) {
		LaserOverLoad.Enable(isExtraOL);
	}
	
	
	/// <summary>
	/// Example: level 3 gives a modifier of 0.25. With a cooldown ratio of 1, that is 0.25 × 1 ×
	/// 0.7 = 0.175 seconds.
	/// </summary>
	private float GetActualCooldown(float LocalModifier) {
		return LocalModifier * Data.CooldownRatio * BASE_SHOOT_TIME;
	}
	
	
	
	/// <summary>
	/// Counts the time down by stage elapsed time once per frame end, and only while the game is
	/// not paused, so pauses stretch the wait. A zero or negative time returns at once.
	/// </summary>
	private IEnumerator WaitForTime(float timeToWait) {
		while(timeToWait > 0) {
			if (!PanelData<DataStage>.i.GameIsPaused) {
				timeToWait -= PanelData<DataStage>.i.ElapsedTime;
			}
			yield return new WaitForEndOfFrame();
		}
	}
	
	/// <summary>
	/// Rolls for a critical once per call, using the static instance's chance. Only the two normal
	/// types use the roll, upgrading to their critical versions. Counter and critical types are
	/// returned as asked, and an unhandled type yields null. Example: a chance of 0.1 upgrades
	/// roughly one normal bullet in ten.
	/// </summary>
	public SwarmItem GetBullet(DataCache.PlayerBulletType bulletType) {
		bool critical = UnityEngine.Random.Range(0f, 1f) < i.Data.CriticalChance;
		switch(bulletType) {
		case DataCache.PlayerBulletType.Counter:
			return PanelData<DataCache>.i.PlayerBullets.ActivateItem((int) DataCache.PlayerBulletType.Counter);
		case DataCache.PlayerBulletType.CurvedCritical:
			return PanelData<DataCache>.i.PlayerBullets.ActivateItem((int) DataCache.PlayerBulletType.CurvedCritical);
		case DataCache.PlayerBulletType.CurvedNormal:
			if (critical)
				return PanelData<DataCache>.i.PlayerBullets.ActivateItem((int) DataCache.PlayerBulletType.CurvedCritical);
			return PanelData<DataCache>.i.PlayerBullets.ActivateItem((int) DataCache.PlayerBulletType.CurvedNormal);
		case DataCache.PlayerBulletType.StraightCritical:
			return PanelData<DataCache>.i.PlayerBullets.ActivateItem((int) DataCache.PlayerBulletType.StraightCritical);
		case DataCache.PlayerBulletType.StraightNormal:
			if (critical)
				return PanelData<DataCache>.i.PlayerBullets.ActivateItem((int) DataCache.PlayerBulletType.StraightCritical);
			return PanelData<DataCache>.i.PlayerBullets.ActivateItem((int) DataCache.PlayerBulletType.StraightNormal);
		}
		return null;
	}
	
	/// <summary>
	/// Holder for the bullet being placed, overwritten on every NewBullet call.
	/// </summary>
	private PlayerStraightBullet pBullet;
	
	/// <summary>
	/// Counts down once per NewBullet call in alt mode. A counter fires when it reaches zero or
	/// below, and the count then reloads from baseAltIteration.
	/// </summary>
	private int currentAltIteration = 0;
	private int baseAltIteration = 2;

	/// <summary>
	/// In normal mode, takes a straight bullet from the pool, clears it, offsets it along the gun's
	/// right axis and turns it by AngleOffset degrees around the up axis. In alt mode no bullet is
	/// made. With a base of 2 and a start of 0, the first call fires a counter, the second does
	/// not, the third does, and so on across volleys.
	/// </summary>
	private void NewBullet(Vector3 Position, float PositionOffset, Quaternion Rotation, float AngleOffset) {
		if (AltShoot) {
			currentAltIteration--;
			if (currentAltIteration <= 0) {
				LaserOverLoad.MakeCounter();
				currentAltIteration = baseAltIteration;
			}
		} else {
			pBullet = GetBullet(DataCache.PlayerBulletType.StraightNormal) as PlayerStraightBullet;
			pBullet.Clean();
			pBullet.myTransform.position = Position + GunPosition.right * PositionOffset;
			pBullet.myTransform.rotation = Rotation;
			pBullet.myTransform.Rotate(Vector3.up, AngleOffset);
		}
	}
	
	/// <summary>
	/// Each LevelNShoot fires one volley as bursts of NewBullet calls, each burst with one fire
	/// sound, separated by waits of the current cooldown. Shoot waits for the whole volley before
	/// starting its own cooldown. Level 1 is a single centred bullet with no wait.
	/// </summary>
	public IEnumerator Level1Shoot(float localCooldown) {
		NewBullet(GunPosition.position, 0, GunPosition.rotation, 0);
		PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.PlayerFire);
		yield break;
	}
	
	/// <summary>
	/// Level 2 fires a centred bullet, waits once, then fires a pair offset 1 unit to each side and
	/// angled 3 degrees outwards.
	/// </summary>
	public IEnumerator Level2Shoot(float localCooldown) {
		NewBullet(GunPosition.position, 0, GunPosition.rotation, 0);
		PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.PlayerFire);
		yield return StartCoroutine(WaitForTime(GetActualCooldown(localCooldownModifier)));
		NewBullet(GunPosition.position, 1, GunPosition.rotation, 3);
		NewBullet(GunPosition.position, -1, GunPosition.rotation, -3);
		PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.PlayerFire);
		yield break;
	}
	
	/// <summary>
	/// Level 3 adds a shot from each helper, angled 6 degrees out, to the level 2 pattern.
	/// </summary>
	public IEnumerator Level3Shoot(float localCooldown) {
		NewBullet(GunPosition.position, 0, GunPosition.rotation, 0);
		NewBullet(myLeftHelper.position, 0, GunPosition.rotation, -6);
		NewBullet(myRightHelper.position, 0, GunPosition.rotation, 6);
		PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.PlayerFire);
		yield return StartCoroutine(WaitForTime(GetActualCooldown(localCooldownModifier)));
		NewBullet(GunPosition.position, 1, GunPosition.rotation, 3);
		NewBullet(GunPosition.position, -1, GunPosition.rotation, -3);
		PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.PlayerFire);
		yield break;
	}
	
	/// <summary>
	/// Level 4 fires two bursts of four bullets each, split between gun offsets and helpers, with
	/// the second burst spread wider.
	/// </summary>
	public IEnumerator Level4Shoot(float localCooldown) {
		NewBullet(GunPosition.position, 1f, GunPosition.rotation, 0);
		NewBullet(GunPosition.position, -1f, GunPosition.rotation, 0f);
		NewBullet(myLeftHelper.position, 0f, GunPosition.rotation, -6);
		NewBullet(myRightHelper.position, 0f, GunPosition.rotation, 6);
		PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.PlayerFire);
		yield return StartCoroutine(WaitForTime(GetActualCooldown(localCooldownModifier)));
		NewBullet(GunPosition.position, 1.5f, GunPosition.rotation, 3);
		NewBullet(GunPosition.position, -1.5f, GunPosition.rotation, -3);
		NewBullet(myLeftHelper.position, 0, GunPosition.rotation, -9);
		NewBullet(myRightHelper.position, 0, GunPosition.rotation, 9);
		PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.PlayerFire);
		yield break;
	}
	
	/// <summary>
	/// Level 5 fires three bursts of three, two and four bullets, with two cooldown waits between
	/// them.
	/// </summary>
	public IEnumerator Level5Shoot(float localCooldown) {
		NewBullet(GunPosition.position, 0, GunPosition.rotation, 0);
		NewBullet(myLeftHelper.position, 0, GunPosition.rotation, -6);
		NewBullet(myRightHelper.position, 0, GunPosition.rotation, 6);
		PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.PlayerFire);
		yield return StartCoroutine(WaitForTime(GetActualCooldown(localCooldownModifier)));
		NewBullet(GunPosition.position, 1.5f, GunPosition.rotation, 3);
		NewBullet(GunPosition.position, -1.5f, GunPosition.rotation, -3);
		PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.PlayerFire);
		yield return StartCoroutine(WaitForTime(GetActualCooldown(localCooldownModifier)));
		NewBullet(GunPosition.position, 1f, GunPosition.rotation, 6);
		NewBullet(GunPosition.position, -1f, GunPosition.rotation, -6);
		NewBullet(myLeftHelper.position, 0, GunPosition.rotation, -9);
		NewBullet(myRightHelper.position, 0, GunPosition.rotation, 9);
		PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.PlayerFire);
		yield break;
	}
	
	/// <summary>
	/// Level 6 fires three bursts; the first has five bullets, including straight shots from both
	/// helpers.
	/// </summary>
	public IEnumerator Level6Shoot(float localCooldown) {
		NewBullet(GunPosition.position, 1, GunPosition.rotation, 3);
		NewBullet(GunPosition.position, -1, GunPosition.rotation, -3);
		NewBullet(GunPosition.position, 0, GunPosition.rotation, 0);
		NewBullet(myLeftHelper.position, 0, GunPosition.rotation, 0);
		NewBullet(myRightHelper.position, 0, GunPosition.rotation, 0);
		PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.PlayerFire);
		yield return StartCoroutine(WaitForTime(GetActualCooldown(localCooldownModifier)));
		NewBullet(GunPosition.position, 1.5f, GunPosition.rotation, 2);
		NewBullet(GunPosition.position, -1.5f, GunPosition.rotation, -2);
		NewBullet(myLeftHelper.position, 0, GunPosition.rotation, -6);
		NewBullet(myRightHelper.position, 0, GunPosition.rotation, 6);
		PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.PlayerFire);
		yield return StartCoroutine(WaitForTime(GetActualCooldown(localCooldownModifier)));
		NewBullet(GunPosition.position, 1f, GunPosition.rotation, 6);
		NewBullet(GunPosition.position, -1f, GunPosition.rotation, -6);
		NewBullet(myLeftHelper.position, 0, GunPosition.rotation, -9);
		NewBullet(myRightHelper.position, 0, GunPosition.rotation, 9);
		PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.PlayerFire);
		yield break;
	}
	
	
	/// <summary>
	/// Level 7 fires four bursts with three cooldown waits. Across the bursts, the helpers switch
	/// between wide 15-degree shots, straight shots and 9-degree shots.
	/// </summary>
	public IEnumerator Level7Shoot(float localCooldown) {
		NewBullet(GunPosition.position, 0, GunPosition.rotation, 0);
		NewBullet(myLeftHelper.position, 0, GunPosition.rotation, -15);
		NewBullet(myRightHelper.position, 0, GunPosition.rotation, 15);
		PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.PlayerFire);
		yield return StartCoroutine(WaitForTime(GetActualCooldown(localCooldownModifier)));
		NewBullet(GunPosition.position, 1, GunPosition.rotation, 6);
		NewBullet(GunPosition.position, -1, GunPosition.rotation, -6);
		NewBullet(myLeftHelper.position, 0f, GunPosition.rotation, 0f);
		NewBullet(myRightHelper.position, 0f, GunPosition.rotation, 0f);
		PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.PlayerFire);
		yield return StartCoroutine(WaitForTime(GetActualCooldown(localCooldownModifier)));
		NewBullet(GunPosition.position, 1.5f, GunPosition.rotation, 3);
		NewBullet(GunPosition.position, -1.5f, GunPosition.rotation, -3);
		NewBullet(myLeftHelper.position, 0, GunPosition.rotation, -15);
		NewBullet(myRightHelper.position, 0, GunPosition.rotation, 15);
		PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.PlayerFire);
		yield return StartCoroutine(WaitForTime(GetActualCooldown(localCooldownModifier)));
		NewBullet(GunPosition.position, 2.5f, GunPosition.rotation, 3);
		NewBullet(GunPosition.position, -2.5f, GunPosition.rotation, -3);
		NewBullet(myLeftHelper.position, 0, GunPosition.rotation, -9);
		NewBullet(myRightHelper.position, 0, GunPosition.rotation, 9);
		PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.PlayerFire);
		yield break;
	}
	
	/// <summary>
	/// Non-zero while a Shoot loop is running, so a second start exits at once.
	/// </summary>
	private int parallelShootingCount = 0;
	/// <summary>
	/// Each frame, if firing is allowed and the cooldown has run out, picks the weapon level's
	/// modifier, runs that level's volley to completion and then sets the cooldown. A level outside
	/// 1 to 7 fires nothing but still sets a cooldown with modifier 1. Example: level 5 with ratio
	/// 1 fires three bursts 0.1575 s apart, then waits 0.1575 s.
	/// </summary>
	public IEnumerator Shoot() {
		if (parallelShootingCount > 0) yield break;
		parallelShootingCount++;
		while (ShootingEnabled) {
			if (CanShoot && !PanelData<DataStage>.i.GameIsPaused && remainingCooldown <= 0) {
				// Reset before each volley so the multiplication below applies to 1 rather than to
				// the last level's value.
				localCooldownModifier = 1f;
				switch(Data.WeaponLevel) {
				case 1:
					localCooldownModifier *= 0.2f;
					yield return StartCoroutine(Level1Shoot(localCooldownModifier));
					break;
				case 2:
					localCooldownModifier *= 0.2f;
					yield return StartCoroutine(Level2Shoot(localCooldownModifier));
					break;
				case 3:
					localCooldownModifier *= 0.25f;
					yield return StartCoroutine(Level3Shoot(localCooldownModifier));
					break;
				case 4:
					localCooldownModifier *= 0.266f;
					yield return StartCoroutine(Level4Shoot(localCooldownModifier));
					break;
				case 5:
					localCooldownModifier *= 0.225f;
					yield return StartCoroutine(Level5Shoot(localCooldownModifier));
					break;
				case 6:
					localCooldownModifier *= 0.24f;
					yield return StartCoroutine(Level6Shoot(localCooldownModifier));
					break;
				case 7:
					localCooldownModifier *= 0.25f;
					yield return StartCoroutine(Level7Shoot(localCooldownModifier));
					break;
				}
				// Uses the field value set above, which the level's waits also read.
				remainingCooldown = GetActualCooldown(localCooldownModifier);
			}
			// Runs every frame, including the frame that just set the cooldown.
			remainingCooldown -= PanelData<DataStage>.i.ElapsedTime;
			yield return new WaitForEndOfFrame();
		}
		parallelShootingCount--;
	}
	
	/// <summary>
	/// Non-zero while an AutoShoot loop is running, so a second start exits at once.
	/// </summary>
	private int parallelAutoCount = 0;
	/// <summary>
	/// Each cycle fires a deferred counter when the homing level is above zero, shooting is allowed
	/// and the game is not paused. It then waits HomingDelay × CooldownRatio seconds of stage time.
	/// Example: a delay of 2 and a ratio of 0.5 gives one counter per second.
	/// </summary>
	public IEnumerator AutoShoot() {
		if (parallelAutoCount > 0) yield break;
		parallelAutoCount++;
		
		while (ShootingEnabled) {
			if (CanShoot && !PanelData<DataStage>.i.GameIsPaused) {
				if (Data.HomingLevel > 0) {
					StartCoroutine(LaserOverLoad.MakeDeferedCounter());
				}
			}
			AutoShootTimeLeft = Data.HomingDelay * Data.CooldownRatio;
			while (AutoShootTimeLeft > 0f) {
				AutoShootTimeLeft -= PanelData<DataStage>.i.ElapsedTime;
				yield return new WaitForEndOfFrame();
			}
		}
		
		parallelAutoCount--;
	}
	
	/// <summary>
	/// Seconds left in the current AutoShoot wait.
	/// </summary>
	public float AutoShootTimeLeft;
	
	/// <summary>
	/// Copies the curve parameters onto the item, which must be a PlayerCurveBullet, and turns it
	/// by its starting angle around the up axis.
	/// </summary>
	private void SetCurveBullet(SwarmItem item, float speed, float maxAngle, float angleDirection, float currentAngle) {
		PlayerCurveBullet b = item as PlayerCurveBullet;
		b.Speed = speed;
		b.MaxAngle = maxAngle;
		b.AngleDirection = angleDirection;
		b.CurrentAngle = currentAngle;
		b.myTransform.Rotate(Vector3.up, b.CurrentAngle);
	}
	
	/// <summary>
	/// Ignored while the laser fires. Positive energy is added to EnergyCharged in full. The amount
	/// added to Energy is halved in survival, in boss battles or during a boss. Example: 10 energy
	/// in survival adds 10 to EnergyCharged and 5 to Energy. Negative energy skips EnergyCharged
	/// but still lowers Energy. The overload permission is then recomputed, so it can also be lost.
	/// </summary>
	public void BeenCharged(float Energy) {
		if (LaserOverLoad.IsFiring) return;
		if (Energy > 0) Data.EnergyCharged += Energy/BASE_STATS_SCALE;
		if (PanelData<DataStage>.i.CurrentGameType == DataStage.GameType.Survival || PanelData<DataStage>.i.CurrentGameType == DataStage.GameType.BossBattle || PanelData<DataStage>.i.IsInBoss) Energy *= 0.5f;
		Data.Energy += Energy/BASE_STATS_SCALE;	
		CanFireOverload = Data.FilledEnergy >= EntityData.SpecialEnabledRatio;
	}
	
	/// <summary>
	/// No damage is taken while the laser fires with a first shield level other than zero, or
	/// during an extra overload. Otherwise the damage is capped at maxDamagePerHit and the camera
	/// shakes.
	/// </summary>
	public override void BeenHit(float Damage, Vector3 impactPoint, bool physical) {
		if ((LaserOverLoad.IsFiring && LaserOverLoad.ShieldLvl1 != 0) || LaserOverLoad.IsExtra) return;
		if (Damage>maxDamagePerHit) Damage = maxDamagePerHit;
		PanelData<DataCamera>.i.mainCamera.gameObject.ShakePosition(HitShakeAmmount, HitShakeDuration, 0f);
		// A hit that would bring the hull to zero or below instead leaves 1 hull and fires an
		// extra overload. This happens only when the second shield level is defensive and the safe
		// shield is still unused.
		if (Data.Hull <= Damage && LaserOverLoad.ShieldLvl2 == HelperLaser.EnhancementType.Defensive && Data.HasUsedSafeShield == false) {
			Data.Hull = 1;
			FireOverload(true);
		} else {
			Data.Hull -= Damage;
		}
		// Every hit that gets past the first check resets the combo, except in survival.
		if (PanelData<DataStage>.i.CurrentGameType != DataStage.GameType.Survival) Data.Combo = 0;
	}
	
	/// <summary>
	/// Restores hull only while the laser fires. A defensive first level adds 0.1 to the factor,
	/// plus another 0.1 with an offensive second level, and an extra overload adds 0.2. A non-zero
	/// factor is then raised by 1. Example: 0.4 becomes 1.4, and with base hull 500 and recovery
	/// stat 2 the gain is min(5, 3 + 2 × 1.4) = 5.
	/// </summary>
	public void BeenShieldHit(float damage, Vector3 position, Transform origin) {
		if (LaserOverLoad.IsFiring) {
			float factor = 0f;
			if (LaserOverLoad.ShieldLvl1 == HelperLaser.EnhancementType.Defensive) {
				factor += 0.1f;
				if(LaserOverLoad.ShieldLvl2 == HelperLaser.EnhancementType.Ofensive) {
					factor += 0.1f;
				}
			}
			if (LaserOverLoad.IsExtra) {
				factor += 0.2f;
			}
			if (factor > 0) {
				factor++;
				float rec = Mathf.Min(Data.HullBase*0.01f, BASE_ABSORPTION_AMMOUNT + Stats.GetValue(Stats.StatType.ShieldRecovery, PanelData<DataHangar>.i.ShieldRecoveryEffectiveLevel)*factor);
				Data.Hull += rec;
			}
		}
		// Whether or not the laser is firing, an offensive third shield level answers each shield
		// hit with a deferred counter.
		if (LaserOverLoad.ShieldLvl3 == HelperLaser.EnhancementType.Ofensive) {
			StartCoroutine(LaserOverLoad.MakeDeferedCounter());
		}
	}
	
	/// <summary>
	/// Keeps the longer of the current and new disable times, so a 1 s disable while 2 s remain
	/// changes nothing. Ignored while the laser fires.
	/// </summary>
	public void BeenDisabled(float duration) {
		if (LaserOverLoad.IsFiring) return;
		Data.DisabledTime = Mathf.Max(Data.DisabledTime, duration);
	}
	
	/// <summary>
	/// Hides the model, which also stops collisions and controls. Then clears bonuses and spawns
	/// the player explosion at the ship's position.
	/// </summary>
	public void ImDead() {
		SetModelVisibility(false);
		Data.ClearAllBonus();
		EffectOneShoot eff = PanelData<DataCache>.i.Effects.ActivateItem((int) DataCache.EffectType.Explosion_Player) as EffectOneShoot;
		eff.Reset(myT.position);
		// Once the stage has finished, a death only cuts short its wait for the last bullets.
		if (PanelData<DataStage>.i.IsPlaying) PanelData<DataStage>.i.FinishStage(false);
	}
	
	/// <summary>
	/// Couples collision checks, controls and model activity, so a hidden ship can neither be hit
	/// nor moved.
	/// </summary>
	public void SetModelVisibility(bool status) {
		CollisionManager.Data.CheckForCollisions = status;
		ControlIsActive = status;
		myModel.SetActiveRecursively(status);
	}
	
	public override void OnCollisionEnter (Collision collision)
	{
	}
	
	/// <summary>
	/// Looks for the enemy bullet component on the collider, then on its parent, and marks it
	/// collided. Damaging projectiles go to BulletHit and pickups go to BonusAquired; other kinds
	/// are only marked collided.
	/// </summary>
	public override void CollisionDetected(string gridName, Collider collider, Vector3 position) {
		EnemyStraightBullet eBullet = collider.gameObject.GetComponent<EnemyStraightBullet>();
		if (eBullet == null) {
			if (collider.transform.parent != null)
				eBullet = collider.transform.parent.gameObject.GetComponent<EnemyStraightBullet>();
		}
		eBullet.Collided();
		switch(eBullet.EnemyItem) {
			case EnemyProyectileType.StraightBullet:
			case EnemyProyectileType.CurvedBullet:
				BulletHit(eBullet, gridName, collider, position);
				break;
			case EnemyProyectileType.Coin:
			case EnemyProyectileType.EliteCoin:
			case EnemyProyectileType.BossCoin:
			case EnemyProyectileType.WeaponLevelBonus:
			case EnemyProyectileType.CriticalChanceBonus:
			case EnemyProyectileType.HullRecoveryBonus:
			case EnemyProyectileType.EnergyChargeBonus:
			case EnemyProyectileType.CooldownBonus:
				BonusAquired(eBullet as EnemyBonus);
			break;
		} 
	}

	/// <summary>
	/// The grid name decides the outcome. Hull hits spawn an impact effect and damage the hull.
	/// Either shield grid spawns a shield impact and goes to BeenShieldHit. Any other name does
	/// nothing.
	/// </summary>
	public void BulletHit(EnemyStraightBullet eBullet, string gridName, Collider collider, Vector3 position) {
		EffectSprite eff = null;
		switch(gridName) {
		case GRID_HULL:
			eff = PanelData<DataCache>.i.Effects.ActivateItem((int) DataCache.EffectType.BulletPlayerImpact) as EffectSprite;
			BeenHit(eBullet.Damage, position, true);
			break;
		case GRID_SMALL:
		case GRID_BIG:
			eff = PanelData<DataCache>.i.Effects.ActivateItem((int) DataCache.EffectType.BulletPlayerShieldImpact) as EffectSprite;
			BeenShieldHit(eBullet.Damage, position, collider.transform);
			break;
		}
		if (eff != null) eff.Reset(position);
	}
	
	/// <summary>
	/// Coins add 1, 5 or 100 money, and the five bonus kinds are passed to Data.AddBonus.
	/// </summary>
	public void BonusAquired(EnemyBonus eBonus) {
		switch(eBonus.EnemyItem) {
		case EnemyProyectileType.Coin:
			Data.Money+=1;
			break;
		case EnemyProyectileType.EliteCoin:
			Data.Money+=5;
			break;
		case EnemyProyectileType.BossCoin:
			Data.Money+=100;
			break;
		case EnemyProyectileType.WeaponLevelBonus:
		case EnemyProyectileType.CriticalChanceBonus:
		case EnemyProyectileType.HullRecoveryBonus:
		case EnemyProyectileType.EnergyChargeBonus:
		case EnemyProyectileType.CooldownBonus:
			Data.AddBonus(eBonus.EnemyItem);
			break;
		}
	}

	void Awake() {
		i = this;
	}
	
	/// <summary>
	/// Does nothing until the stage is ready and playing. Then it counts the disable timer down by
	/// stage elapsed time, updates bonuses and reads input.
	/// </summary>
	void Update() {
		if (!PanelData<DataStage>.Ready || !PanelData<DataStage>.i.IsPlaying) return;
		if (Data.DisabledTime > 0) Data.DisabledTime -= PanelData<DataStage>.i.ElapsedTime;
		Data.UpdateBonusStatus();
		UpdateControls();
	}
	
	/// <summary>
	/// Each reference uses Unity's object-to-bool conversion, which is false for unassigned or
	/// destroyed objects.
	/// </summary>
	bool Validated() {
		return (bool) myT 
			&& (bool) GunPosition
			&& (bool) myLeftHelper
			&& (bool) myRightHelper
			&& (bool) LaserOverLoad
			&& (bool) CollisionManager
			;
	}
	
	/// <summary>
	/// UpdateMaxDamage must follow RefreshPlayerData because it reads the base hull from the
	/// freshly loaded data. Sensibility is read after CalculateGameArea, so the drag proportion
	/// keeps the value Sensibility had before this call. Controls are switched on last.
	/// </summary>
	public void PrepareData() {
		CalculateGameArea();
		RefreshPlayerData();
		UpdateMaxDamage();
		Sensibility = PanelData<DataSettings>.i.GetSensibility();
		// Copies the loaded combo and score into the stage.
		PanelData<DataStage>.i.StageCombo = Data.Combo;
		PanelData<DataStage>.i.StageScore = Data.Score;
		ControlIsActive = true;
	}
	
	/// <summary>
	/// The cap is base hull times a difficulty ratio: 0.24 on easy, 0.4 on normal, 1.1 on hard or
	/// insane, and 1 otherwise. Example: base hull 100 on easy caps each hit at 24.
	/// </summary>
	private void UpdateMaxDamage() {
		float ratio = 1f;
		switch(PanelData<DataStage>.i.Difficulty) {
			case DataStage.DifficultyMode.Easy:
				ratio = 0.24f;
				break;
			case DataStage.DifficultyMode.Normal:
				ratio = 0.4f;
				break;
			case DataStage.DifficultyMode.Hard:
				ratio = 1.1f;
				break;
			case DataStage.DifficultyMode.Insane:
				ratio = 1.1f;
				break;
		}
		maxDamagePerHit = Data.HullBase * ratio;
	}
	
	/// <summary>
	/// Projects the inset screen corners into the world at a depth equal to the ship's z coordinate
	/// to build GameBounds, then derives world units per pixel. Example: a 1024-pixel screen
	/// spanning 20 world units gives 20 / 1022 × 1.5 ≈ 0.0294 with Sensibility 1.5.
	/// </summary>
	public void CalculateGameArea() {
		GameDepthPlane = myT.position.z;
		Vector3 BottomLeft = PanelData<DataCamera>.i.mainCamera.ScreenToWorldPoint(new Vector3(SCREEN_HORIZONTAL_MARGIN, SCREEN_VERTICAL_MARGIN, GameDepthPlane));
		Vector3 TopRigth = PanelData<DataCamera>.i.mainCamera.ScreenToWorldPoint(new Vector3(Screen.width - SCREEN_HORIZONTAL_MARGIN, Screen.height - SCREEN_VERTICAL_MARGIN, GameDepthPlane));
		
		GameBounds = new Rect(BottomLeft.x, BottomLeft.y, (TopRigth.x - BottomLeft.x), (TopRigth.y - BottomLeft.y));
		ScreenToWorldProportion = ((GameBounds.xMax - GameBounds.xMin) / (Screen.width - 2 * SCREEN_HORIZONTAL_MARGIN)) * Sensibility;
		
		//Recalculate here the game boundaries
		topBound = -1f;
		// Cleared so the lazy bound getters recompute from the new rectangle.
		bottomBound = -1f;
		rightBound = -1f;
		leftBound = -1f;
	}
	
	/// <summary>
	/// Replaces Data with the hangar's stage data, then resets it and the overload laser. The
	/// overload must be charged again before it can fire.
	/// </summary>
	public void RefreshPlayerData() {
		Data = PanelData<DataHangar>.i.GetStageData(this);
		Data.Reset(true, 1f, 1f);
		LaserOverLoad.Reset(this);
		
		CanFireOverload = false;
	}
}
