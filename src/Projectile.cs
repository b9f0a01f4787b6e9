using UnityEngine;

/// <summary>
/// A pooled bullet. It flies straight along its forward axis, hits the first solid collider in its
/// way that does not belong to its shooter, and goes back to the pool on a hit or after range.
/// </summary>
public class Projectile : MonoBehaviour {

	public Player localPlayer;
	public int damage = 1;
	public bool isEnemy;
	public bool checkCollision = true;
	public float range = 100f;
	public LayerMask collisionMask = ~0;

	private float speed = 10f;
	private float travelled;

	public void setSpeed(float newSpeed) {
		speed = newSpeed;
	}

	void OnEnable() {
		travelled = 0f;
	}

	void Update() {
		float moveDistance = speed * Time.deltaTime;
		if (checkCollision && CheckCollisions(moveDistance)) {
			return;
		}
		transform.Translate(Vector3.forward * moveDistance);
		travelled += moveDistance;
		if (travelled >= range) {
			ObjectPool.instance.PoolObject(gameObject);
		}
	}

	/// <summary>
	/// Triggers, such as the enemies' hearing ranges, are passed through.
	/// </summary>
	bool CheckCollisions(float moveDistance) {
		RaycastHit[] hits = Physics.RaycastAll(transform.position, transform.forward, moveDistance, collisionMask, QueryTriggerInteraction.Ignore);
		foreach (RaycastHit hit in hits) {
			if (localPlayer != null && hit.transform.root == localPlayer.transform.root) {
				continue;
			}
			OnHitObject(hit);
			return true;
		}
		return false;
	}

	void OnHitObject(RaycastHit hit) {
		IDamageable damageable = hit.collider.GetComponent<IDamageable>();
		// Bullet holes and impact particles show only while the HUD's toggle has them on.
		if (damageable != null && GameManager.environmentImpactParticles) {
			damageable.TakeHit(damage, hit);
		}

		Player victim = hit.collider.GetComponentInParent<Player>();
		// Enemy bullets do not hurt other enemies.
		if (victim != null && localPlayer != null && !(isEnemy && victim.isEnemy)) {
			victim.TakeDamage(damage, localPlayer.name, GetKillType(localPlayer.transform.position, victim.transform.position));
		}
		ObjectPool.instance.PoolObject(gameObject);
	}

	/// <summary>
	/// Closer than GameManager.DistanceCloseKill is a close kill, farther than DistanceFarKill a far
	/// kill, and anything between a normal kill.
	/// </summary>
	public static GameManager.killType GetKillType(Vector3 shooterPosition, Vector3 victimPosition) {
		float distance = Vector3.Distance(shooterPosition, victimPosition);
		if (distance < GameManager.DistanceCloseKill) {
			return GameManager.killType.CLOSEKILL;
		}
		if (distance > GameManager.DistanceFarKill) {
			return GameManager.killType.FARKILL;
		}
		return GameManager.killType.NORMALKILL;
	}
}
