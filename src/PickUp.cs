/*
 * Pickup trigger in the world. When the local player enters it, weapons only show a pickup button.
 * Other types are reported to PickupManager straight away. PickItUp sends the same report for a
 * weapon later.
 */
using UnityEngine;

public class PickUp : MonoBehaviour {
	public GameObject prefab;
	public PickupManager.pickupType type;
	public string myInitialName;
	string prefabName;
	
	void Awake () {
			// The name without "(Clone)" is what PickupManager puts back before the object goes
			// back to the pool.
			myInitialName=gameObject.name.Replace("(Clone)",string.Empty);
	if (prefab!=null){
	prefabName=prefab.name;
	}
	else{prefabName=string.Empty;}
	}

	public void OnTriggerEnter(Collider other) {
		// Layer 10 must carry a Player component. Only the local player reports, so each pickup is
		// sent once per player.
		if (other.gameObject.layer == 10 && other.GetComponent<Player>().isLocalPlayer) { //if touched by this machine's player; the others' machines send their own
			if(type==PickupManager.pickupType.WEAPON){
				UIManager.Instance.ShowPickupButton(this,prefab.GetComponent<Gun>().gunIcon);
				return;
			}
			PickupManager.instance.PickedUpPickup(other.gameObject.name, type, prefabName, gameObject.name);
		}
	}

	public void OnTriggerExit(Collider other) {
		if (other.gameObject.layer == 10 && other.GetComponent<Player>().isLocalPlayer) { //if left by this machine's player
			if(type==PickupManager.pickupType.WEAPON){
				UIManager.Instance.HidePickupButton();
			}
		}
	}

	/// <summary>
	/// The report also carries this pickup's current object name, which the other clients use to
	/// find and remove it.
	/// </summary>
	public void PickItUp(string playerGOName){
		PickupManager.instance.PickedUpPickup(playerGOName, type, prefabName, gameObject.name);
	}


}
