/*
 * Forwards a Player-tagged collider entering this trigger to the linked enemy's
 * EnteredRampageCollider.
 */
using UnityEngine;

public class RampageRange : MonoBehaviour {
    public Enemy thisEnemy;
    public void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            print("Player entered rampage range");
            thisEnemy.EnteredRampageCollider();
        }
    }
}
