/*
 * Runs the weapon preview screen: while enabled the weapon camera replaces the main one. The Show
 * methods fill the list container with one button per gun in a category, and a click spawns that
 * gun at WeaponDisplayPosition, replacing the previous one.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponsScreen : MonoBehaviour {

	public enum WeaponType {AssaultRifle, Handgun, MachineGun, Special};
	public GameObject GunsListItem;
	public GameObject GunsListContainer;
	public GameObject WeaponDisplayPosition;

	public PickUp[] AssaultRifles;
	public PickUp[] Handguns;

	private PickUp displayGun;

	public GameObject WeaponCamera;
	public GameObject MainCamera;

	public void OnEnable() {
		WeaponCamera.SetActive(true);
		MainCamera.SetActive(false);
	}

	public void OnDisable() {
		MainCamera.SetActive(true);
		WeaponCamera.SetActive(false);
	}

	public void InstantiateWeapon(PickUp gun) {
		
		if(displayGun != null) {
			// DestroyImmediate removes the old model at once, before the new one is spawned.
			DestroyImmediate(displayGun.gameObject);
		}

		displayGun = Instantiate(gun);
		displayGun.transform.position = WeaponDisplayPosition.transform.position;
		displayGun.transform.rotation = WeaponDisplayPosition.transform.rotation;
	}

	public void ShowAssaultRifles() {
		ClearGunsList();

		foreach(PickUp gun in AssaultRifles) {
			GameObject item = Instantiate(GunsListItem);
			item.transform.parent = GunsListContainer.transform;
			item.transform.Find("Icon").GetComponent<Image>().sprite = gun.prefab.GetComponent<Gun>().gunIcon;
			item.transform.Find("Text").GetComponent<Text>().text = gun.name;
			// Assigning parent keeps the world scale, so the local scale is put back to 1 under
			// the container.
			item.transform.localScale = new Vector3(1,1,1);

			// A per-iteration copy for the lambda: in older C# the foreach variable is shared, so
			// every button would spawn the last gun.
			PickUp thisGun = gun; //delegates messing with for loops bugfix
			item.GetComponent<Button>().onClick.AddListener(() => {InstantiateWeapon(thisGun);} );
		}

		// The container gets 200 height per item, e.g. 4 rifles give 800, and keeps its width.
		GunsListContainer.GetComponent<RectTransform>().sizeDelta = new Vector2(GunsListContainer.GetComponent<RectTransform>().sizeDelta.x, AssaultRifles.Length * 200);
	}

	public void ShowHandguns() {
		ClearGunsList();

		foreach(PickUp gun in Handguns) {
			GameObject item = Instantiate(GunsListItem);
			item.transform.parent = GunsListContainer.transform;
			item.transform.Find("Icon").GetComponent<Image>().sprite = gun.prefab.GetComponent<Gun>().gunIcon;
			item.transform.Find("Text").GetComponent<Text>().text = gun.name;
			item.transform.localScale = new Vector3(1,1,1);

			PickUp thisGun = gun; //delegates messing with for loops bugfix
			item.GetComponent<Button>().onClick.AddListener(() => {InstantiateWeapon(thisGun);} );
		}

		GunsListContainer.GetComponent<RectTransform>().sizeDelta = new Vector2(GunsListContainer.GetComponent<RectTransform>().sizeDelta.x, Handguns.Length * 200);
	}

	public void ClearGunsList() {
		GunsListContainer.SetActive(false);
		foreach (Transform child in GunsListContainer.transform) {
       		// Destroy takes effect at the end of the frame, so old items still exist while new
       		// ones are added.
       		Destroy(child.gameObject);
   		}
   		GunsListContainer.SetActive(true);
	}
}
