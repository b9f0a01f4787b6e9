/*
 * Holds the game's guns together with the player level each one needs. levelRequired is a parallel
 * array, matched to allGuns by index, and Start checks that the two have the same length. Guns are
 * looked up by name with a linear scan.
 */
using UnityEngine;

public class GunDatabase : MonoBehaviour {
	
	public static GunDatabase instance; //singleton to divide things into https://unity3d.com/learn/tutorials/projects/roll-a-ball/basic-game-architecture?playlist=17141
	public Gun[] allGuns;

	public int[] levelRequired;
	
	[Header("Some Special Guns Used Explicitly")]
	public Gun biggestShotgun;

	public Sprite grenadeIcon;
	public Sprite c4Icon;

	void Start () {
		if(levelRequired.Length!=allGuns.Length){
			Debug.LogError("The size of levelRequired array should be same as allGuns array.");
		}
	}

	public bool isUnlocked(string gunName, int playersLevel){
		return playersLevel >= LevelRequired(gunName);
	}

	/// <summary>
	/// The counter i follows the index inside allGuns. If gun 2 is named "X" and levelRequired[2]
	/// is 5, a level 4 player is locked out. An unknown name needs level 0.
	/// </summary>
	public int LevelRequired(string gunName){
		int i=-1;
		foreach(Gun gun in allGuns){
			i++;
			if(gun.name==gunName){return levelRequired[i];}
		}
		return 0;
	}

	/// <summary>
	/// The singleton is set in Awake, so other scripts can already use it in their Start.
	/// </summary>
	void Awake () {
		instance=this;
	}
	
	public Gun GetGun(string gunName){
		foreach(Gun gun in allGuns){
			if(gun.name==gunName){return gun;}
		}
		return null;
	}

	public Sprite GetGunIcon(string gunName){
		foreach(Gun gun in allGuns){
			if(gun.name==gunName){return gun.gunIcon;}
		}
		return null;
	}
}
