/*
 * Exposes BringInChallenge and DismissChallenge, both with empty bodies.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
	public void BringInChallenge()
	{
	}

	public void DismissChallenge()
	{
	}
}
