/*
 * Tells the linked enemy the player ran away when a Player-tagged collider leaves this trigger.
 */
using UnityEngine;

public class ChaseRange : MonoBehaviour
{
    public Enemy thisEnemy;
    void Start()
    {

    }
    public void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            thisEnemy.playerRanAway();
        }
    }
}
