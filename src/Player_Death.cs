/*
 * Handles death and revival for a car. It subscribes to Player_Health.EventDie in Start and
 * unsubscribes in OnDestroy. On death it turns off collision handling, and on the owning client it
 * also counts and saves the death, clears the score, cuts control and the engine, and notifies the
 * game manager. EnablePlayer undoes this, and Player_Health.SendBackToLife calls it as the last
 * respawn step.
 */
using UnityEngine;

public class Player_Death : Photon.MonoBehaviour
{
	Player_Health healthScript;
	RCC_CarControllerV3 carControllerScript;
	MyGameManager GM;
	private int lastScoreKnown;

	void Start()
	{
		GameObject Main = GameObject.FindWithTag("GameController");
		GM = Main.GetComponent<MyGameManager>();
		carControllerScript = GetComponent<RCC_CarControllerV3>();
		healthScript = GetComponent<Player_Health>();
		healthScript.EventDie += DisablePlayer;
	}

	public void OnDestroy()
	{
		healthScript.EventDie -= DisablePlayer;
	}

	void DisablePlayer()
	{
		GetComponent<Player_Collision>().enabled = false;
		healthScript.isDead = true;
		if (photonView.isMine)
		{
			GlobalsSingleton.Instance.NbDeath++;
			GlobalsSingleton.Instance.SaveProgress();
			// Keeps the score from before the reset, since the networked score is set to zero
			// next.
			lastScoreKnown = PhotonNetwork.player.GetScore();
			PhotonNetwork.player.SetScore(0);
			carControllerScript.canControl = false;
			// Full handbrake with no gas or brake keeps the dead car parked.
			carControllerScript.handbrakeInput = 1f;
			carControllerScript.brakeInput = 0f;
			carControllerScript.gasInput = 0f;
			carControllerScript.KillEngine();
			GM.Dead(this.gameObject);
		}
	}

	public void EnablePlayer()
	{
		GetComponent<Player_Collision>().enabled = true;
		healthScript.isDead = false;
		carControllerScript.canControl = true;
		carControllerScript.handbrakeInput = 0;
		carControllerScript.brakeInput = 0f;
		carControllerScript.gasInput = 0f;
		carControllerScript.StartEngine();
	}
}
