/*
 * Spawns a pooled impact particle where a hit lands on this surface. It is placed just off the hit
 * point and tilted so that its pitch is always 90 degrees.
 */
using UnityEngine;

public class EnvironmentDamage : MonoBehaviour, IDamageable
{
    public string particlesPrefabName = "PlasterImpact"; 

    public void TakeHit(int damage, RaycastHit hit)
    {

        GameObject impactParticle = ObjectPool.instance.GetObjectForType(particlesPrefabName, false);
        // The effect is moved 1% of the way from the hit point toward this object's pivot, which
        // sets it slightly into the surface.
        impactParticle.transform.position = hit.point + (transform.position - hit.point) * 0.01f;
        impactParticle.transform.rotation = Quaternion.LookRotation(hit.normal, transform.up);

        Vector3 euler = impactParticle.transform.eulerAngles;
        // The look rotation sets yaw and roll from the hit normal, and pitch is then forced to 90
        // degrees.
        euler.Set(90f, impactParticle.transform.eulerAngles.y, impactParticle.transform.eulerAngles.z);
        impactParticle.transform.eulerAngles = euler;
    }

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
