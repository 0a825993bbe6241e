/*
 * Plays sound effects as one-shots on one source, and plays music on two sources that cross-fade.
 * A cross-fade starts the new clip on `BackAudio`, moves the two volumes in opposite directions,
 * then swaps the references so that `FrontAudio` is always the audible track. `isCrossing` drops
 * new cross-fade requests while one runs, and `StopMusic` clears it. Tracks for worlds up to 4
 * come from a fixed stage mapping. Later worlds draw at random from `StageList` or `BossList`,
 * skipping the last track played.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(AudioSource))]
public class DataMusic : PanelData<DataMusic>
{
	/// <summary>
	/// The enum values are indexes into `FxTracks`, so the clips must be assigned in this order.
	/// </summary>
	public enum FXTrackFiles
	{
		EnemyExplosion,
		BossAppear,
		BossExplosion,
		BossTransforms,
		ButtonClick,
		CoinPickup,
		DialogNotification,
		EnemyLaserCharge,
		EnemyLaserFire,
		EnemyTeleport,
		PanelSlide,
		PlayerFire,
		PlayerFireAuto,
		PlayerLaserFull,
		PlayerPowerDown,
		PlayerPowerUp,
		SkillEquip
	}

	/// <summary>
	/// The enum values are indexes into `MusicTracks`, so the clips must be assigned in this order.
	/// </summary>
	public enum MusicTrackFiles
	{
		Stage1,
		Stage2,
		Stage3,
		Boss1,
		Boss2,
		Boss3,
		Menu,
		DramaticDeath,
		DramaticRecovery,
		Credits
	}

	public AudioClip[] MusicTracks;
	public AudioClip[] FxTracks;
	
	public MusicTrackFiles[] StageList;
	public MusicTrackFiles[] BossList;

	public float CrossFadeTime = 2.0f;
	
	public AudioSource FrontAudio;
	public AudioSource BackAudio;
	public AudioSource FxAudio;
	
	/// <summary>
	/// Both start as the enum's zero value, `Stage1`, and are updated only when a cross-fade
	/// completes.
	/// </summary>
	MusicTrackFiles LastStageTrack;
	MusicTrackFiles LastBossTrack;
	
	bool isCrossing = false;
	
	public override void UpdateData()
	{
		FrontAudio.volume = PanelData<DataOptions>.i.MusicVolume;
		BackAudio.volume = 0;
		FxAudio.volume = PanelData<DataOptions>.i.FxVolume;
		
		Log("Audio volume loaded");
	}

	public void PlayFx(FXTrackFiles track)
	{
		Log("Playing " + track);

		// FxAudio's own volume is already the effects volume.
		FxAudio.PlayOneShot(FxTracks[(int)track]);
	}

	public MusicTrackFiles GetMusicForStage(int world, int stage)
	{
		MusicTrackFiles musicForStage = MusicTrackFiles.Stage1;

		// For example, world 2 stage 5 selects `Stage2`; a stage outside 1 to 10 keeps the
		// `Stage1` default.
		if (world <= 4)
		{
			switch (stage)
			{
				case 1:
				case 4:
				case 7:
					musicForStage = MusicTrackFiles.Stage1;
					break;
				
				case 2:
				case 5:
				case 8:
					musicForStage = MusicTrackFiles.Stage2;
					break;
				
				case 3:
				case 6:
				case 9:
				case 10:
					musicForStage = MusicTrackFiles.Stage3;
					break;
			} 
		}
		else
		{
			musicForStage = GetRandomStageMusic(false);
		}

		Log("Selected stage track: " + musicForStage);
		return musicForStage; 
	}
	
	public MusicTrackFiles GetMusicForBoss(int world, int stage)
	{
		MusicTrackFiles musicForStage = MusicTrackFiles.Boss1;

		if (world <= 4)
		{
			// Stages other than 3, 6, 9 and 10 keep the `Boss1` default.
			switch (stage)
			{
				case 3:
				case 6:
					musicForStage = MusicTrackFiles.Boss1;
					break;
				
				case 9:
				case 10:
					musicForStage = MusicTrackFiles.Boss2;
					break;
			}
		}
		else
		{
			musicForStage = GetRandomBossMusic(false);
		}
		
		Log("Selected boss track: " + musicForStage);
		return musicForStage;
	}

	public MusicTrackFiles GetRandomStageMusic(bool allowRepeat)
	{
		// The integer `Random.Range` excludes its upper bound, so every list entry can be drawn; a
		// draw equal to the last track is redrawn unless repeats are allowed.
		MusicTrackFiles randomTrack = StageList[UnityEngine.Random.Range(0, StageList.Length)];

		if (randomTrack == LastStageTrack && !allowRepeat)
			return GetRandomStageMusic(allowRepeat);
		else
		{
			Log("Selected random stage track: " + randomTrack);
			return randomTrack;
		}
	}

	public MusicTrackFiles GetRandomBossMusic(bool allowRepeat)
	{
		MusicTrackFiles randomTrack = BossList[UnityEngine.Random.Range(0, BossList.Length)];

		if (randomTrack == LastBossTrack && !allowRepeat)
			return GetRandomBossMusic(allowRepeat);
		else
		{
			Log("Selected random boss track: " + randomTrack);
			return randomTrack;
		}
	}

	public void CrossfadeTrackC(MusicTrackFiles NewTrack, bool IsBoss, bool RandomPosition)
	{
		// A request made while a cross-fade runs is ignored rather than queued.
		if (!isCrossing)
		{
			StartCoroutine(CrossFadeTrackC(NewTrack, IsBoss, RandomPosition));
		}
	}
	
	public IEnumerator CrossFadeTrackC(MusicTrackFiles NewTrack, bool IsBoss, bool RandomPosition)
	{ 
		return CrossfadeTrackC(NewTrack, CrossFadeTime, IsBoss, RandomPosition);
	}
	
	public IEnumerator CrossfadeTrackC(MusicTrackFiles NewTrack, float CrossTime, bool IsBoss, bool RandomPosition)
	{
		isCrossing = true;

		float randomTime = 0;
		// The music volume is read once, so an options change during the fade takes effect only on
		// the next `UpdateData`.
		float fullVolume = PanelData<DataOptions>.i.MusicVolume;
		float noVolume = 0;
		float fadeTimeLeft = CrossTime; 
		
		BackAudio.clip = MusicTracks[(int)NewTrack];
		BackAudio.Play();

		if (RandomPosition)
		{
			// The start point is kept at least `SurvivalChangeTime` before the clip's end.
			randomTime = UnityEngine.Random.Range(0f, BackAudio.clip.length - PanelData<DataStage>.i.SurvivalChangeTime);
		}

		BackAudio.time = randomTime;
		
		Log(string.Format("Crossfading from [{0}] to [{1}]", FrontAudio.clip, BackAudio.clip));
		
		// With `CrossTime` 2, after 0.5 seconds `fadeTimeLeft` is 1.5 and progress is 0.25, so the
		// front plays at 75% of full volume and the back at 25%.
		while (fadeTimeLeft > 0)
		{
			fadeTimeLeft = fadeTimeLeft - Time.deltaTime;

			FrontAudio.volume = Mathf.Lerp(fullVolume, noVolume, (1 - (fadeTimeLeft / CrossTime)));
			BackAudio.volume = Mathf.Lerp(noVolume, fullVolume, (1 - (fadeTimeLeft / CrossTime)));
			
			yield return new WaitForEndOfFrame();
		}
		
		Log("Cross-fade finished");
		
		FrontAudio.Stop();
		
		// The swap makes the new track `FrontAudio`, which the next fade fades out and
		// `UpdateData` sets to full volume.
		AudioSource tmpAudio = FrontAudio;
		FrontAudio = BackAudio;
		BackAudio = tmpAudio;
		
		FrontAudio.volume = fullVolume;
		BackAudio.volume = noVolume;
		
		Log("Audio sources references swapped");
		
		// The stored track is what the matching random picker avoids next time.
		if (IsBoss)
			LastBossTrack = NewTrack;
		else
			LastStageTrack = NewTrack;
		
		Log("Stored last played track");
		
		isCrossing = false;
		yield break;
	}

	public void StopMusic()
	{
		FrontAudio.Stop();
		BackAudio.Stop();
		
		Log("Music stopped");
		
		// Ends a running cross-fade and clears its flag, so a new cross-fade can start after the
		// music is stopped.
		StopAllCoroutines();
		isCrossing = false;
	}
}
