/*
 * Spawns pickups at tagged spawn points and keeps them in step across the network. On the local
 * player, OnStartLocalPlayer gathers the free spawn points. On the host, it also spawns the first
 * pickups after 5 seconds. Each spawn takes a random free point and picks a prefab by weighting it
 * with a curve. It then relays a Command to a ClientRpc, so every client takes the object from
 * ObjectPool and gives it the name "<point> Pickup". A pickup report goes to the server's
 * instance. That instance frees the old point, chooses the next one and tells all clients to pool
 * the old object, spawn the replacement and apply the effect.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Networking;

public class PickupManager : NetworkBehaviour {
	public static PickupManager instance; //singleton to divide things into https://unity3d.com/learn/tutorials/projects/roll-a-ball/basic-game-architecture?playlist=17141
	public static PickupManager serverInstance;
	Player player;
	GunController gunController;
	public GameObject[] pickupPrefabs;
	public AnimationCurve probabilityCurve;
	public List<GameObject> availableSpawnPts = new List<GameObject>();
	public int maxPickupsInLevel = 10;
	public GameObject[] spawnPts;

	void Start(){
		player=GetComponent<Player>();
		gunController = GetComponent<GunController>();
	}

	public override void OnStartLocalPlayer(){
		instance = this;
		spawnPts=GameObject.FindGameObjectsWithTag("PickUpSpawnPoint");
		foreach(GameObject g in spawnPts){
			availableSpawnPts.Add(g);
		}
		// The cap keeps at least one spawn point free. With 10 allowed and 8 points, the cap
		// becomes 7. ServerPickedUpPickup draws from the free points before it returns the one it
		// vacated.
		if(maxPickupsInLevel>=availableSpawnPts.Count){
			maxPickupsInLevel=availableSpawnPts.Count-1;
		}
	
		if(!isServer){
			return;}
			serverInstance=this;
			Invoke("SpawnInitialPickups",5); //wait so that the map can render
	}

	void SpawnInitialPickups(){
		for(int i=0; i<maxPickupsInLevel; i++){
			GameObject point = availableSpawnPts[Random.Range(0,availableSpawnPts.Count)];
			Vector3 pt= point.transform.position;
			availableSpawnPts.Remove(point);
			// The result indexes pickupPrefabs. The curve must stay between 0 and 1 for the index
			// to stay in range.
			int prefabIndex=CurveWeightedRandomInteger(probabilityCurve,pickupPrefabs.Length-1);

			CmdSpawnPrefab(pt, pickupPrefabs[prefabIndex].name,point.name+" Pickup");
		}
		Debug.Log("Spawned pickups");
	}

	/// <summary>
	/// Runs on the server, which relays the request, so every client spawns the same prefab with
	/// the same name.
	/// </summary>
	[Command]
	void CmdSpawnPrefab(Vector3 point, string prefabName, string newName){
		RpcSpawnPrefab(point,prefabName,newName);
	}

	[ClientRpc]
	void RpcSpawnPrefab(Vector3 point, string prefabName, string newName){
		GameObject g =ObjectPool.instance.GetObjectForType(prefabName,false);
		g.transform.position=point;
		g.name=newName;
	}
	
	/// <summary>
	/// The curve is evaluated at a uniform random value, then scaled and rounded. With 4 prefabs,
	/// max is 3, so a curve value of 0.6 gives 1.8, which rounds to index 2.
	/// </summary>
	int CurveWeightedRandomInteger(AnimationCurve curve, int max)
	{
		//quite clever: $to generate a curve-weighted integer from your RandomWeighted function pass it 1 as the max, 
		//then multiply the result by how many integers you actually want.
		return Mathf.RoundToInt(CurveWeightedRandom(curve)*max);
	}
	
	//use curve for probability distribution (0-1)
	float CurveWeightedRandom(AnimationCurve curve)
	{
		return curve.Evaluate(Random.value);
	}


	/// <summary>
	/// Runs only on serverInstance. The spawn point is drawn before the vacated point is added
	/// back, so a new pickup never reappears at the spot just emptied.
	/// </summary>
	public void ServerPickedUpPickup(string playerName, pickupType type, string objectPrefabName, string pickupPrefabName){
		GameObject spawnerGameObject = spawnerGameObjectByPickupName(pickupPrefabName);
		GameObject point = availableSpawnPts[Random.Range(0,availableSpawnPts.Count)];
		availableSpawnPts.Add(spawnerGameObject);if(point==null){return;}
		Vector3 pt= point.transform.position;
		availableSpawnPts.Remove(point);
		int prefabIndex=CurveWeightedRandomInteger(probabilityCurve,pickupPrefabs.Length-1);
		RpcPickedUpPickup(playerName,objectPrefabName, type, pickupPrefabName, pt,pickupPrefabs[prefabIndex].name,point.name);
	}

	[Command]
	void CmdPickedUpPickup(string playerName, pickupType type, string objectPrefabName, string pickupPrefabName){
		serverInstance.ServerPickedUpPickup(playerName,type, objectPrefabName, pickupPrefabName);
	}

	GameObject spawnerGameObjectByPickupName(string name){
		// Strips the 7 characters of " Pickup": "SpawnA Pickup" becomes the spawn point "SpawnA".
		string newName=name.Remove(name.Length-7);
		return GameObject.Find(newName);
	}

	[ClientRpc]
	void RpcPickedUpPickup(string playerName, string objectPrefabName, pickupType type, string pickupPrefabName, Vector3 nextSpawnPoint, string nextPrefabName, string newPickupGameObjectName){
			// Every client finds the picked-up object by its shared name, restores the name
			// recorded in Awake, and pools it.
			GameObject g =GameObject.Find(pickupPrefabName);
			g.name=g.GetComponent<PickUp>().myInitialName; //remove the bullshit
			ObjectPool.instance.PoolObject(g); //pool the object we got.
			GameObject g2 = ObjectPool.instance.GetObjectForType(nextPrefabName,false);
			g2.transform.position=nextSpawnPoint;
			g2.name=newPickupGameObjectName+" Pickup";

			// The effect is applied on every client, to the player found by name.
			Player player = GameManager.GetPlayer (playerName);
			GunController playerGunController = player.GetComponent<GunController>();

			print(playerName+" picked up "+pickupPrefabName+" and spawn points "+spawnPts.Length);

			switch(type){
				case pickupType.HEALTH:
					player.refillHealth();
					break;
				case pickupType.WEAPON:
					playerGunController.pickedUpGun(objectPrefabName);
					break;
				case pickupType.AMMO:
					playerGunController.refillAmmo();
					break;
			}
	}



	/// <summary>
	/// The entry point for PickUp on the local player. It forwards the report to the server through
	/// a Command.
	/// </summary>
	public void PickedUpPickup(string playerName, pickupType type, string objectPrefabName, string pickupPrefabName){
		//player picked up this object
		//give it to him or her
		//and remove it from this location
		CmdPickedUpPickup(playerName, type, objectPrefabName, pickupPrefabName);
	}

	public enum pickupType {HEALTH,AMMO,WEAPON};
}
