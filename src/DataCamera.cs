/*
 * Places the main camera at preset anchor transforms, either at once or eased over a given time,
 * and changes its field of view, the background scroll rate and the star particles' speed over
 * time. Each gradual change is a coroutine that interpolates from the current value to the target
 * by elapsed `Time.fixedTime`, yields once per frame, and finally writes the exact target.
 * `Update` turns the background camera each frame by the shared `scrollSpeed`, which
 * `UpdateScrollSpeed` and `SetScrollSpeed` change. The running field-of-view ease is kept in
 * `fovEase` so that a new one can stop it first. When a field-of-view ease finishes, the player's
 * game area is recalculated.
 */
using UnityEngine;
using System.Collections;

public class DataCamera : PanelData<DataCamera>
{
	/// <summary>
	/// Each value's number is used as an index into `TPositions`, so the array must list anchors in
	/// exactly this order.
	/// </summary>
	public enum Positions
	{
		Reset,
		Campaign,
		Survival,
		BossBattle,
		Multiplayer,
		Hangar,
		Skills,
		Options,
		Credits,
		Exit,
		GamePlay
	}

	/// <summary>
	/// Indexed by the options `Zoom` value or by `BossFovIndex`, so any index must be 0 to 4; for
	/// example, index 2 gives 65 in portrait and 50 in landscape.
	/// </summary>
	public float[] FOVPortrait = new float[] { 60f, 62.5f, 65f, 67.5f, 70f };
	public float[] FOVLAndscape = new float[] { 40f, 45f, 50f, 55f, 60f };

	public int BossFovIndex = 2;

	const float BASE_STAR_EMISION_RATE = 15f;
	const float BASE_WORLD_BACKGROUND_ANGLE = 0.05f;

	public Camera mainCamera;
	public Transform mainCameraTransform;

	public Camera backgroundCamera;
	public Transform backgroundCameraTransform;
	public ParticleSystemRenderer backgroundStars;

	public Transform[] TPositions;

	public SU_SpaceSceneCamera spaceCameraScript;
	float scrollSpeed;
	/// <summary>
	/// Set each time a field-of-view ease starts, so the next call to either `LerpCameraFovTo...`
	/// method can stop it.
	/// </summary>
	IEnumerator fovEase;

	/// <summary>
	/// Reused on every `SetStarsSpeed` call; `GetParticles` copies at most as many particles as the
	/// buffer holds, so at most 1000 stars are rewritten.
	/// </summary>
	ParticleSystem.Particle[] particleBuffer = new ParticleSystem.Particle[1000];

	void Update()
	{
		UpdateBackgroundScroll();
	}

	public override void UpdateData()
	{
		MoveTo(Positions.Reset);

		// After snapping to the reset anchor, the background gets a random starting angle about
		// its local X axis.
		backgroundCameraTransform.RotateAroundLocal(new Vector3(1, 0, 0), UnityEngine.Random.Range(0f, 360f));
	}

	Transform GetTargetTransform(Positions NewPosition)
	{
		return TPositions[(int)NewPosition];
	}

	public void UpdateBackgroundWorld(int newWorld)
	{
	}

	void UpdateBackgroundScroll()
	{
		if (scrollSpeed != 0)
		{
			// The turn is scaled by `Time.deltaTime`, so `scrollSpeed` is a rate per second rather
			// than per frame.
			backgroundCameraTransform.RotateAroundLocal(backgroundCameraTransform.right, -scrollSpeed * Time.deltaTime);
		}
	}

	IEnumerator UpdateCameraFov(float newFov, float changeTime)
	{
		// Progress is the elapsed fraction of `changeTime`; with `changeTime` 2 and 1 second
		// elapsed, an ease from 60 to 50 sets 55.
		float startTime = Time.fixedTime;
		float endTime = startTime + changeTime;
		float startValue = PanelData<DataCamera>.i.mainCamera.fieldOfView;
		float endValue = newFov;
		while (Time.fixedTime < endTime)
		{
			// A zero changeTime ends the loop at once, so the FOV goes straight to newFov below.
			PanelData<DataCamera>.i.mainCamera.fieldOfView = Mathf.Lerp(startValue, endValue, (Time.fixedTime - startTime) / changeTime);
			yield return new WaitForEndOfFrame();
		}
		PanelData<DataCamera>.i.mainCamera.fieldOfView = endValue;
		// Runs only when the ease reaches its end, so an ease stopped early by a newer one leaves
		// the recalculation to that newer one.
		DataPlayer.i.CalculateGameArea();
	}

	IEnumerator UpdateStarsSpeedScale(float NewSpeedScale, float ChangeTime)
	{
		float startTime = Time.fixedTime;
		float endTime = startTime + ChangeTime;

		float startValue = backgroundStars.velocityScale;

		while (Time.fixedTime < endTime)
		{
			backgroundStars.velocityScale = Mathf.Lerp(startValue, NewSpeedScale, (Time.fixedTime - startTime) / ChangeTime);
			yield return new WaitForEndOfFrame();
		}

		backgroundStars.velocityScale = NewSpeedScale;
	}

	public void PauseStars()
	{
		backgroundStars.particleSystem.Pause();
	}

	public void UnpauseStars()
	{
		backgroundStars.particleSystem.Play();
	}

	IEnumerator UpdateStarsSpeed(float NewSpeed, float ChangeTime)
	{
		float startTime = Time.fixedTime;
		float endTime = startTime + ChangeTime;

		float startValue = backgroundStars.particleSystem.startSpeed;

		while (Time.fixedTime < endTime)
		{
			SetStarsSpeed(Mathf.Lerp(startValue, NewSpeed, (Time.fixedTime - startTime) / ChangeTime));
			yield return new WaitForEndOfFrame();
		}

		// This sets both the emitter's start speed and the velocity of the stars already alive, so
		// the final value applies to every star.
		SetStarsSpeed(NewSpeed);
	}

	IEnumerator UpdateScrollSpeed(float NewSpeed, float ChangeTime)
	{
		float startTime = Time.fixedTime;
		float endTime = startTime + ChangeTime;

		float startValue = scrollSpeed;

		while (Time.fixedTime < endTime)
		{
			scrollSpeed = Mathf.Lerp(startValue, NewSpeed, (Time.fixedTime - startTime) / ChangeTime);
			yield return new WaitForEndOfFrame();
		}

		scrollSpeed = NewSpeed;
	}

	public void MoveTo(Positions NewPosition)
	{
		Transform newPosition = GetTargetTransform(NewPosition);
		mainCamera.transform.position = newPosition.position;
		mainCamera.transform.rotation = newPosition.rotation;
	}

	public void GoTo(Positions NewPosition, float TravelTime)
	{
		Transform newPosition = GetTargetTransform(NewPosition);

		// Position and rotation are tweened with the same time and curve, so the camera arrives at
		// the anchor's place and facing together.
		mainCamera.gameObject.MoveTo(newPosition.position, TravelTime, 0, EaseType.easeInOutQuad);
		mainCamera.gameObject.RotateTo(newPosition.rotation.eulerAngles, TravelTime, 0, EaseType.easeInOutQuad);
	}

	public void SetScrollSpeed(float ScrollSpeed)
	{
		scrollSpeed = ScrollSpeed;
	}

	public void LerpCameraFovToBossMode(float changeTime)
	{
		// Stopping the running ease cancels it, so two coroutines never fight over the field of
		// view.
		if (fovEase != null)
			StopCoroutine(fovEase);
		
		float bossFov = DataGame.Landscape ? FOVLAndscape[BossFovIndex] : FOVPortrait[BossFovIndex]; 
		
		StartCoroutine(fovEase = UpdateCameraFov(bossFov, changeTime));
	}

	public void LerpCameraFovToUserMode(float changeTime)
	{
		if (fovEase != null)
			StopCoroutine(fovEase);
		
		// The stored zoom option is used directly as the array index.
		int index = PanelData<DataOptions>.i.Zoom;
		
		float userFov = DataGame.Landscape ? FOVLAndscape[index] : FOVPortrait[index]; 
		
		StartCoroutine(fovEase = UpdateCameraFov(userFov, changeTime));
	}

	public void LerpStarsSpeedScale(float NewSpeedScale, float ChangeTime)
	{
		StartCoroutine(UpdateStarsSpeedScale(NewSpeedScale, ChangeTime));
	}

	public void LerpScrollSpeed(float ScrollSpeed, float ChangeTime)
	{
		// With zero scroll, the space scene script is given the main camera's transform; otherwise
		// it is given the background camera's transform.
		if (ScrollSpeed == 0)
		{
			spaceCameraScript.UpdateCameraTransform(mainCameraTransform);
		}
		else
		{ 
			spaceCameraScript.UpdateCameraTransform(backgroundCameraTransform);
		}

		StartCoroutine(UpdateScrollSpeed(ScrollSpeed, ChangeTime));
	}

	public void LerpStarsSpeed(float NewSpeed, float ChangeTime)
	{
		StartCoroutine(UpdateStarsSpeed(NewSpeed, ChangeTime));
	}

	public void SetStarsSpeed(float NewSpeed)
	{
		// The start speed only affects stars emitted later, so the loop below also sets each live
		// star's velocity to `NewSpeed` along Z.
		backgroundStars.particleSystem.startSpeed = NewSpeed;
		
		int particlesCount = backgroundStars.particleSystem.GetParticles(particleBuffer);
		
		for (int i = 0; i < particlesCount; i++)
		{
			particleBuffer[i].velocity = new Vector3(0, 0, NewSpeed);
		}
		
		backgroundStars.particleSystem.SetParticles(particleBuffer, particlesCount);
	}
}
