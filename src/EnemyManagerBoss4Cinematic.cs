/*
 * Exposes FireLasers, which takes an animation position and has an empty body.
 */
using UnityEngine;

public class EnemyManagerBoss4Cinematic : MonoBehaviour
{
	public void FireLasers(int AnimationPosition)
	{
	}
}
