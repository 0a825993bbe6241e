/*
 * Extends the enemy manager with behaviour for the fourth boss's variants. When the 4S variant
 * becomes active, a coroutine waits, then moves two of its AIs just outside the horizontal game
 * bounds. On death, each variant starts its own exit cinematic, and the base death routine runs
 * afterwards.
 */
using System.Collections;
using UnityEngine;

public class EnemyManagerBoss4 : EnemyManager
{
	protected override void OnStateChange()
	{
		base.OnStateChange();

		if (EnemyType == DataCache.EnemyType.BOSS_4S && State == SwarmItem.STATE.Active)
		{
			StartCoroutine(RepositionAis());
		}
	}

	private IEnumerator RepositionAis()
	{
		// AIs needs at least three entries. For example, with xMin -50 and xMax 50, AIs[1] goes to
		// x 64 and AIs[2] goes to x -64, both at y 0 on the game depth plane.
		yield return new WaitForSeconds(5);

		float yPos = 0;

		AIs[1].transform.position = new Vector3(DataPlayer.i.GameBounds.xMax - 1 + 15, yPos, DataPlayer.i.GameDepthPlane);
		AIs[2].transform.position = new Vector3(DataPlayer.i.GameBounds.xMin + 1 - 15, yPos, DataPlayer.i.GameDepthPlane);
	}

	public override IEnumerator Die()
	{
		switch (EnemyType)
		{
			// Exit cinematics are started on DataPlayer instead of on this enemy, so they run as
			// that object's coroutines.
			case DataCache.EnemyType.BOSS_4A: DataPlayer.i.StartCoroutine(MANAGERS.Cinematics.BOSS403_EXIT()); break;
			case DataCache.EnemyType.BOSS_4B: DataPlayer.i.StartCoroutine(MANAGERS.Cinematics.BOSS406_EXIT()); break;
			case DataCache.EnemyType.BOSS_4C: DataPlayer.i.StartCoroutine(MANAGERS.Cinematics.BOSS409_EXIT()); break;
			case DataCache.EnemyType.BOSS_4S:
				if (PanelData<DataStage>.i.CurrentGameType != DataStage.GameType.BossBattle)
				{
					DataPlayer.i.StartCoroutine(MANAGERS.Cinematics.BOSS410_EXIT());
					PanelData<DataCamera>.i.mainCamera.nearClipPlane = 0.3f;
				}
				else
				{
					// In a boss battle, the animated boss flies upward, and the near clip plane is
					// reset only after a two second wait.
					MANAGERS.Cinematics.AnimBoss.MoveTo(new Vector3(0, 1500, 91), 5, 0, EaseType.easeInSine);
					yield return new WaitForSeconds(2);
					PanelData<DataCamera>.i.mainCamera.nearClipPlane = 0.3f;
				}
				break;
		}

		StartCoroutine(base.Die());
	}
}
