using UnityEngine;

/// <summary>
/// Anything a bullet can hit that reacts to the hit, such as a wall that shows an impact.
/// </summary>
public interface IDamageable
{
	void TakeHit(int damage, RaycastHit hit);
}
