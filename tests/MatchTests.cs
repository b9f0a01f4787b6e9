using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class MatchTests
{
	static Player[] Enemies()
	{
		return GameObject.FindGameObjectsWithTag("Enemy").Select(enemy => enemy.GetComponent<Player>()).ToArray();
	}

	static void HoldStill(Player[] enemies)
	{
		foreach (Player enemy in enemies)
		{
			enemy.GetComponent<Enemy>().enabled = false;
			enemy.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
		}
	}

	static string Hud(string name)
	{
		return Engine.Objects.First(go => go.name == name).GetComponent<UnityEngine.UI.Text>().text;
	}

	/// <summary>
	/// Puts the shooter at offset from the victim and fires one pooled bullet straight at the
	/// victim's body.
	/// </summary>
	static void Shoot(Player shooter, Player victim, int damage, Vector3 offset)
	{
		victim.transform.position = new Vector3(0f, 0f, -8f);
		shooter.transform.position = victim.transform.position + offset;
		Projectile bullet = ObjectPool.instance.GetObjectForType("Bullet", false).GetComponent<Projectile>();
		bullet.transform.position = shooter.transform.position + Vector3.up;
		bullet.transform.LookAt(victim.transform.position + Vector3.up);
		bullet.localPlayer = shooter;
		bullet.isEnemy = shooter.isEnemy;
		bullet.damage = damage;
		bullet.checkCollision = true;
		bullet.range = 100f;
		bullet.setSpeed(600f);
		// Long enough for the slow motion of an enemy's first sight of the player.
		Host.Wait(1.5f);
	}

	[Fact]
	public void SinglePlayerMatchIsWonAndPlayedAgain()
	{
		Player player = TestGame.StartSinglePlayer();
		Assert.Equal("3", Hud("Enemies"));
		Assert.Equal("30", Hud("Ammo"));
		Assert.Equal("3", Hud("Mags"));
		Assert.Equal("100", Hud("Health"));

		Input.SetAxis("Horizontal2", 0f);
		Input.SetAxis("Vertical2", 1f);
		Host.Wait(1f);
		Input.SetAxis("Vertical2", 0f);
		Assert.True(int.Parse(Hud("Ammo")) < 30);

		foreach (Player enemy in Enemies())
		{
			// Enemies that fight back could win first; the player is kept alive for this.
			for (int tries = 0; tries < 5 && !enemy.dead; tries++)
			{
				player.refillHealth();
				player.transform.position = enemy.transform.position + new Vector3(0f, 0f, -1.2f);
				player.transform.rotation = Quaternion.identity;
				Host.Click("Melee");
				Host.Wait(0.8f);
			}
		}
		Assert.Equal("0", Hud("Enemies"));
		Assert.StartsWith("You Won in ", Hud("Result"));
		Assert.Equal(3, Saver.getScore("AIsKilled"));
		Assert.Equal(3, Saver.getScore("KillsMelee"));
		Assert.Equal(3 * GameManager.XPMeleeKill, Saver.getScore("xp"));
		Assert.Equal(1, Saver.getScore("SinglePlayerWins"));
		Assert.Equal(1, Saver.getScore("MediumWins"));

		Host.Wait(4.5f);
		Assert.Contains("YOUR_FRAG_SLAYER_ACHIEVEMENT_ID", Social.achievements.Keys);
		Assert.True(Host.Click("Leaderboard"));
		Assert.Single(Social.leaderboards[GameUtils.GetLeaderboardName(GameUtils.Map.CARNAGE, GameUtils.DifficultyType.MEDIUM)]);
		// No ad is ready, so the ad buttons stay hidden.
		Assert.False(GameObject.Find("DoubleXP"));
		int[] meleeDamage = Enemies().Select(enemy => enemy.meleeCollider.GetComponent<MeleeHandler>().damage).ToArray();
		Host.Click("Play Again");
		Host.Wait(0.5f);
		Assert.Equal(meleeDamage, Enemies().Select(enemy => enemy.meleeCollider.GetComponent<MeleeHandler>().damage));
		Assert.Equal("3", Hud("Enemies"));
		Assert.All(Enemies(), enemy => Assert.False(enemy.dead));
		Assert.All(Enemies(), enemy => Assert.Equal(enemy.maxHealth, enemy.currentHealth));
	}

	/// <summary>
	/// The first enemy, which holds its fire, and sees the player at the start point; the other
	/// enemies stand still.
	/// </summary>
	static Enemy FirstEnemyAlone()
	{
		Player[] enemies = Enemies();
		HoldStill(enemies.Skip(1).ToArray());
		Enemy enemy = enemies[0].GetComponent<Enemy>();
		enemy.difficulty = 0;
		Assert.True(enemy.IsPlayerInSight());
		return enemy;
	}

	static Enemy.EnemyStates NextState(Enemy enemy)
	{
		Enemy.EnemyStates state = enemy.currentState;
		for (int frame = 0; frame < 600 && enemy.currentState == state; frame++)
			Host.Frame();
		return enemy.currentState;
	}

	[Fact]
	public void AnEnemyThatLosesThePlayerLooksAgainAndSearchesWhereItLastSawThePlayer()
	{
		Player player = TestGame.StartSinglePlayer();
		Enemy enemy = FirstEnemyAlone();
		Vector3 lastSeen = player.transform.position;
		enemy.Rampage();
		Host.Frame();
		enemy.playerRanAway();
		// Out of the yard, behind its wall.
		player.transform.position = new Vector3(0f, 0f, -30f);
		Host.Frame();
		Assert.Equal(Enemy.EnemyStates.LOOKFORPLAYER, enemy.currentState);
		Assert.Equal(Enemy.EnemyStates.UNAWARE, NextState(enemy));
		Assert.True(Vector3.Distance(lastSeen, enemy.transform.position) < 0.1f);
	}

	[Fact]
	public void AnEnemyThatLosesSightInARampageRunsAtThePlayerUntilItSeesThePlayer()
	{
		Player player = TestGame.StartSinglePlayer();
		Enemy enemy = FirstEnemyAlone();
		// Behind a cover wall.
		player.transform.position = new Vector3(-12f, 0f, -3f);
		enemy.Rampage();
		Assert.Equal(Enemy.EnemyStates.RUNUNTILINSIGHT, NextState(enemy));
		Assert.Equal(Enemy.EnemyStates.RAMPAGE, NextState(enemy));
	}

	[Fact]
	public void CoverFallsBackToAFreePointAnywhereAndIsNoneWhenAllAreTaken()
	{
		TestGame.StartSinglePlayer();
		Player[] enemies = Enemies();
		HoldStill(enemies);
		Transform far = GameObject.Find("CoverPoint5").transform;
		foreach (GameObject point in GameObject.FindGameObjectsWithTag("EnemyCoverPoint"))
		{
			if (point.transform != far && GameManager.Instance.IsCoverPointUnused(point.transform))
				GameManager.Instance.UsingACoverPoint(point.transform);
		}
		// The one free point lies out of the first enemy's range, and is reserved once taken.
		Assert.Equal(far.position, enemies[0].GetComponent<Enemy>().coverRange.FindMostAppropriateCover());
		Assert.False(GameManager.Instance.IsCoverPointUnused(far));
		Task<Vector3> none = Task.Run(() => enemies[1].GetComponent<Enemy>().coverRange.FindMostAppropriateCover());
		Assert.True(none.Wait(5000));
		Assert.Equal(Vector3.zero, none.Result);
	}

	[Fact]
	public void AReloadTakesOneMagazineHoweverOftenItIsPressed()
	{
		TestGame.StartSinglePlayer();
		Host.Click("Reload");
		Host.Click("Reload");
		Host.Frame();
		Assert.Equal("2", Hud("Mags"));
		Host.Wait(2f);
		Host.Click("Reload");
		Host.Frame();
		Assert.Equal("1", Hud("Mags"));
	}

	[Fact]
	public void PooledGunsComeBackWithTheirOwnDamageAndAim()
	{
		Player player = TestGame.StartSinglePlayer();
		// Every AK47 of the pool is in a hand, so the pool makes one more, and takes it back.
		Assert.True(ObjectPool.instance.PoolObject(ObjectPool.instance.GetObjectForType("AK47", false)));

		GunController enemyGuns = Enemies()[0].gunController;
		int enemyDamage = Mathf.RoundToInt(Prefabs.Gun("AK47").perBulletDamage * GameManager.bulletDamageMultiplier);
		// Three swaps with the pool's one idle AK47 hand the enemy each of the two guns again.
		for (int i = 0; i < 3; i++)
		{
			enemyGuns.equipGun("AK47");
			Host.Frame();
			Assert.Equal(enemyDamage, enemyGuns.equippedGun.perBulletDamage);
		}
		// The player picks up a gun that the enemy held.
		player.gunController.pickedUpGun("AK47");
		Host.Frame();
		Assert.Equal(Prefabs.Gun("AK47").perBulletDamage, player.gunController.equippedGun.perBulletDamage);
		Assert.Equal(1f, player.gunController.equippedGun.tenMinusDifficulty);
	}

	[Fact]
	public void DamageKillsOnceAndTheKillTypeFollowsTheDistance()
	{
		Player player = TestGame.StartSinglePlayer();
		Player[] enemies = Enemies();
		// The enemies stand still, so that only the distance decides.
		HoldStill(enemies);

		Vector3 close = new Vector3(0f, 0f, -1.5f);
		Shoot(player, enemies[0], 10, close);
		Assert.Equal(enemies[0].maxHealth - 10, enemies[0].currentHealth);
		Assert.False(enemies[0].dead);
		Shoot(player, enemies[0], 100, close);
		Assert.True(enemies[0].dead);
		Assert.Equal(1, Saver.getScore("CloseKills"));

		Shoot(player, enemies[1], 100, new Vector3(0f, 0f, -5f));
		Assert.Equal(1, Saver.getScore("CloseKills"));
		Assert.Equal(0, Saver.getScore("FarKills"));

		Shoot(player, enemies[2], 100, new Vector3(-15f, 0f, 0f));
		Assert.Equal(1, Saver.getScore("FarKills"));
		Assert.Equal(3, Saver.getScore("AIsKilled"));
		Assert.Equal(GameManager.XPCloseKill + GameManager.XPNormalKill + GameManager.XPFarKill, Saver.getScore("xp"));
	}

	[Fact]
	public void AnEnemyKillsThePlayer()
	{
		Player player = TestGame.StartSinglePlayer();
		Player enemy = Enemies()[0];
		Shoot(enemy, player, 60, new Vector3(0f, 0f, 3f));
		Assert.True(player.currentHealth <= 40);
		Assert.Equal(player.currentHealth.ToString(), Hud("Health"));
		Shoot(enemy, player, 60, new Vector3(0f, 0f, 3f));
		Assert.True(player.dead);
		Host.Wait(2f);
		Assert.Equal("You Lost", Hud("Result"));
		Assert.Equal(0, Saver.getScore("SinglePlayerWins"));
	}

	[Fact]
	public void GrenadesAndTheBlastedC4KillByExplosion()
	{
		Player player = TestGame.StartSinglePlayer();
		Player[] enemies = Enemies();
		HoldStill(enemies);
		player.transform.rotation = Quaternion.identity;

		player.transform.position = enemies[0].transform.position + new Vector3(0f, 0f, -6f);
		Host.Click("Grenade");
		Assert.Equal("2", Hud("Throwables"));
		// Two seconds to the blast, slowed by an enemy's first sight of the player.
		Host.Wait(7f);
		Assert.True(enemies[0].dead);

		Saver.saveThrowableWeapon("C4");
		player.transform.position = enemies[1].transform.position + new Vector3(0f, 0f, -3f);
		Host.Click("Grenade");
		Host.Wait(0.5f);
		Assert.False(enemies[1].dead);
		Assert.True(Host.Click("Blast"));
		Host.Wait(0.5f);
		Assert.True(enemies[1].dead);
		Assert.False(GameObject.Find("Blast"));
		Assert.Equal(2, Saver.getScore("KillsFrag"));
		Assert.Equal(2 * GameManager.XPExplosionKill, Saver.getScore("xp"));
	}
}
