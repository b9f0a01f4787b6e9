using System.Linq;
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
		Host.Click("Play Again");
		Host.Wait(0.5f);
		Assert.Equal("3", Hud("Enemies"));
		Assert.All(Enemies(), enemy => Assert.False(enemy.dead));
		Assert.All(Enemies(), enemy => Assert.Equal(enemy.maxHealth, enemy.currentHealth));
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
