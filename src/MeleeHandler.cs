using UnityEngine;

/// <summary>
/// Sits on a player's melee collider, which is active only while the melee animation plays, and
/// hurts the players or enemies whose bodies it touches; their trigger ranges do not count.
/// </summary>
public class MeleeHandler : MonoBehaviour {

	public int damage = 10;

	public void OnTriggerEnter(Collider other) {
		if (other.isTrigger) {
			return;
		}
		Player owner = GetComponentInParent<Player>();
		Player victim = other.GetComponentInParent<Player>();
		// Enemies do not hurt each other.
		if (victim == null || victim == owner || (owner.isEnemy && victim.isEnemy)) {
			return;
		}
		victim.TakeDamage(damage, owner.name, GameManager.killType.MELEEKILL);
	}
}
