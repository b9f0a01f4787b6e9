using UnityEngine;

public class HearingRange : MonoBehaviour {
    public Enemy thisEnemy;
    public float bulletHearingDistance = 15; //If this is too small, enemy might only start rampaging once alerted, if it's too big then enemy will check the bullet location then get confused that it isn't there
    void Start()
    {

    }
    /// <summary>
    /// A player entering while the enemy is unaware starts sight polling.
    /// </summary>
    public void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            if (thisEnemy.currentState == Enemy.EnemyStates.UNAWARE)
                thisEnemy.heardPlayer();
            print("Player entered hearing range");
        }
        else if (other.tag == "Bullet")
        {
            // Bullets are heard only by enemies that are unaware or already searching.
            if (thisEnemy.currentState == Enemy.EnemyStates.UNAWARE || thisEnemy.currentState == Enemy.EnemyStates.LOOKFORPLAYER) //If he's already looking for player, we don't want him to "hear" the player since we know him as well
            {
                // Distance is measured from this trigger to the player, not to the bullet. Shots
                // are heard only when the shooter is within 15 units.
                if ((transform.position - thisEnemy.player.position).magnitude < bulletHearingDistance)
                {
                    print("enemy heard bullet");
                    thisEnemy.HearGunshot();
                }
            }
        }
    }
    public void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            // Leaving the hearing trigger starts a chase unless the enemy is unaware.
            thisEnemy.playerRunningAway();
        }
    }
}
