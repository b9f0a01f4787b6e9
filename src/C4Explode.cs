/*
 * Detonates a pooled charge: Explode starts a coroutine that waits one frame, places a pooled
 * "Explosion" effect at the charge and plays the clip through that effect's AudioSource, then
 * scans a sphere of the given radius around the charge. Player and Enemy colliders in line of
 * sight get damage that falls off with distance, reported through localPlayer. Other rigidbodies
 * are pushed, and in single player nearby enemies are alerted. The charge then returns to
 * ObjectPool, which finds its list by the object's name.
 */
using UnityEngine;
using System.Collections;

public class C4Explode : MonoBehaviour {

    public AudioClip explosionSound;
    public Player localPlayer;
    //ExplosionForce variables
    public float radius = 5.0F;
    public float power = 10.0F;
	public float elevate = 3.0F;

    public int grenadeDamage = 10;
    public string particlesPrefabName = "Explosion";
    public bool causeDamage = true;

    public void Explode()
    {
        StartCoroutine (ExplosionCoroutine ());
    }

    public void OnCollisionEnter(Collision collision)
    {
        // Touching a "hide"-tagged object makes the charge kinematic, so physics stops moving it
        // and it stays where it landed.
        if(collision.transform.tag == "hide")
        {
            Rigidbody rb = GetComponent<Rigidbody>();
            rb.isKinematic = true;
        }
    }

    IEnumerator ExplosionCoroutine()
    {

    	yield return null;
        GameObject particlePrefab = ObjectPool.instance.GetObjectForType("Explosion", false);
        particlePrefab.transform.position = transform.position;
        
        print ("Grenade exploded");

        if (explosionSound != null)
        {
            GameUtils.playSound(explosionSound, particlePrefab.GetComponent<AudioSource>());
        }

    	Vector3 explosionPos = transform.position;
        Collider[] colliders = Physics.OverlapSphere(explosionPos, radius);
        foreach (Collider hit in colliders)
        {

            if(hit.tag == "Player" || hit.tag == "Enemy")
            {
	            if(causeDamage )
	            {
	                RaycastHit firstHit;
	                bool visible = false;
	                // The ray aims at the target's pivot and must hit that same collider first, so
	                // anything in between blocks the damage.
	                if (Physics.Raycast(transform.position, hit.transform.position - transform.position, out firstHit))
	                    {
	                        visible = firstHit.collider == hit;
	                    }
	                    if(visible)
	                    {

	                        float dist = (transform.position - hit.transform.position).magnitude; // calculate the distance from the grenade
	                        float percent = Mathf.Clamp01(1-(dist/radius)); //1 at the center of the explosion, 0 at the maximum distance and beyond
	                       
	                            // Example: radius 5, grenadeDamage 10 and a target 2 units away
	                            // give percent 0.6 and 6 damage; at 5 units or more it is 0.
	                            string playerName = hit.gameObject.name;
	                            print ("grenadeexplode damage: " + grenadeDamage + " applying: " + Mathf.RoundToInt(grenadeDamage * percent));
	                            localPlayer.CmdGrenadeHitSomePlayer(playerName, Mathf.RoundToInt(grenadeDamage * percent), transform.position);
	                    }
	            }
            }
            else 
            {
            	// Only colliders without the Player or Enemy tag are pushed, with elevate passed
            	// as the upward modifier.
            	Rigidbody hitRb = hit.GetComponent<Rigidbody>();
                if (hitRb != null)
                	hitRb.AddExplosionForce(power, explosionPos, radius, elevate);
            }
        }
        
        //in single player, let nearby enemies hear the explosion
        if(!GameManager.multiplayer) {
			Collider[] colls = Physics.OverlapSphere(explosionPos, radius * 2);
        	foreach(Collider coll in colls) {
        		if(coll.tag == "Enemy") {
        			coll.GetComponent<Enemy>().HearGrenade();
        		}
        	}
        }

       ObjectPool.instance.PoolObject(gameObject);
        

    }
}
