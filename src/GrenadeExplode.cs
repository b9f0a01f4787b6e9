/*
 * Runs a pooled grenade's fuse and blast. Each enable starts a coroutine that waits explodeAfter
 * seconds, then places a pooled explosion effect and plays its sound. It then scans a sphere of
 * the given radius: tagged players and enemies in line of sight have falloff damage reported
 * through localPlayer, and other rigidbodies are pushed. In single player, enemies within twice
 * the radius are alerted, and finally the grenade returns to the pool.
 */
using System.Collections;
using UnityEngine;

public class GrenadeExplode : MonoBehaviour {
    public float explodeAfter = 2f;
    public float radius = 5f;
    public float power = 10f;

    public float elevate = 3f;
    public int grenadeDamage = 10;
    public string particlesPrefabName = "Explosion";
    public bool causeDamage = true;
    public AudioClip explosionSound;

    public Player localPlayer;

    // Use this for initialization
    public void OnEnable() {
        // Pooled grenades are enabled again on reuse, so each reuse restarts the fuse from zero.
        StartCoroutine(Begin());
    }

    private IEnumerator Begin() {
        yield return new WaitForSeconds(explodeAfter);

        var particlePrefab = ObjectPool.instance.GetObjectForType("Explosion", false);
        particlePrefab.transform.position = transform.position;
        print("Grenade exploded");

        if (explosionSound != null) {
            GameUtils.playSound(explosionSound, particlePrefab.GetComponent<AudioSource>());
        }

        var explosionPos = transform.position;
        var colliders = Physics.OverlapSphere(explosionPos, radius);
        foreach (var hit in colliders) {
            //Also deal damages
            if (hit.tag == "Player" || hit.tag == "Enemy") {
                if (causeDamage) {
                    //Cause damage only if there's visibility between the grenade and the target
                    RaycastHit rh;
                    bool visible = false;
                    // The ray aims at the target's pivot, and the first collider it strikes must
                    // be the target itself. A collider in between, or a miss, blocks damage.
                    if (Physics.Raycast(transform.position, hit.transform.position - transform.position, out rh)) {
                        visible = rh.collider == hit;
                    }

                    if (visible) {
                        //Deals damage based on distance
                        var magnitude = (transform.position - hit.transform.position).magnitude;
                        // Linear falloff: at 2 units with radius 5 the ratio is 0.6, so 10 damage
                        // becomes 6; at the edge and beyond it is 0.
                        var ratio = Mathf.Clamp01(1f - magnitude / (radius));
                        var target = hit.gameObject.name;

                        print("grenadeexplode damage: " + grenadeDamage + " applying: " + Mathf.RoundToInt(grenadeDamage * ratio));
                        // The target is passed by GameObject name, along with the blast position
                        // and the rounded damage, which can be 0 near the edge of the radius.
                        localPlayer.CmdGrenadeHitSomePlayer(target, Mathf.RoundToInt(grenadeDamage * ratio), transform.position);
                    }
                }
            }
            else {
                // Anything not tagged Player or Enemy takes no damage. Only objects with a
                // rigidbody are pushed, with elevate as the upward modifier of the explosion
                // force.
                var rb = hit.GetComponent<Rigidbody>();
                if (rb != null)
                    rb.AddExplosionForce(power, explosionPos, radius, elevate);
            }
        }

        //If its single player, let nearby enemies hear the grenade
        if (!GameManager.multiplayer) {
            var otherCols = Physics.OverlapSphere(explosionPos, radius * 2);
            foreach (var hit in otherCols) {
                if (hit.tag == "Enemy") {
                    hit.GetComponent<Enemy>().HearGrenade();
                }
            }
        }

        // Returning the grenade to the pool ends this run, and the next enable starts a fresh
        // fuse.
        ObjectPool.instance.PoolObject(gameObject);
    }
}
