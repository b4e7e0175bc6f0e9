/*
 * Handles a bot's health and death. TakeDamage lowers health, and once it reaches 0 or below Die
 * runs a single time. Die gives the killer points, adds to the global kill count and saves, then
 * detaches the explosion. After one second, RespawnIA asks MyGameManager to remove and respawn the
 * bot.
 */
using UnityEngine;

public class IA_Manager : MonoBehaviour 
{
    public bool isDead = false;
    public GameObject Explosion;
    public MyGameManager GM;

    public int health = 100;
    public int damage = 25;

    void Start()
    {
        // Needs an object tagged GameController carrying MyGameManager.
        GameObject go = GameObject.FindWithTag("GameController");
        GM = go.GetComponent<MyGameManager>();
    }


	void Update () 
    {
	}

    public void TakeDamage(int dmg, PhotonPlayer killer)
    {

        // isDead stops further hits from counting a second death, e.g. at 100 health and 25 per
        // hit, the fourth hit kills.
        if (isDead) return;

        health -= dmg;

        if (health <= 0)
        {
            Die(killer);
        }
    }

    public void Die(PhotonPlayer Killer)
    {
        isDead = true;

        //Add Points to the KIller
        Killer.AddScore(MyGlobals.pointsWhenKillBot);

        GlobalsSingleton.Instance.NbKilled++;
        GlobalsSingleton.Instance.SaveProgress();

        if (Explosion)
        {
            //Activate Explosion
            Explosion.SetActive(true);
            //Detach it from the IA
            Explosion.transform.SetParent(null);
        }

        //Respawn The IA
        Invoke("RespawnIA", 1f);


    }

    /// <summary>
    /// Invoked by name from Die, so renaming it breaks the respawn.
    /// </summary>
    public void RespawnIA()
    {
        GM.RemoveIAPlayer();
        GM.SpawnIAPlayer();
    }

}
