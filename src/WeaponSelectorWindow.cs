/*
 * Lets the player choose loadout weapons. SelectPrimaryWeapon, SelectSecondaryWeapon and
 * SelectThrowableWeapon open this window and set the selectPrimary flag; only the throwable entry
 * also shows the throwables panel. The Show* methods rebuild a scroll list from one of three Gun
 * arrays. Clicking an unlocked row saves that gun through Saver and closes the window, as does
 * SelectThrowable for throwables. Both then call ProfilePanel.RefreshGunIcons so the profile shows
 * the change. Locks are decided by the rank that RankManager derives from saved XP.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponSelectorWindow : MonoBehaviour {
	
	public GameObject GunsListItem;
	public GameObject GunsListContainer;
	public Gun[] AssaultRifles;
	public Gun[] Handguns;
	public Gun[] Shotguns;
	public ProfilePanel profilePanel;
	public Button defaultButton;
	public GameObject throwablesPanel;
	public GameObject selectC4Button;
	/// <summary>
	/// Read by SelectWeapon to pick the save slot. It is false after both SelectSecondaryWeapon and
	/// SelectThrowableWeapon, so a gun picked from the list while the throwables panel is open is
	/// saved as secondary.
	/// </summary>
	public bool selectPrimary = true;
	
	public enum WeaponType { AssaultRifle, Handgun, Shotgun}

	public void SelectThrowable (string name){
		Saver.saveThrowableWeapon(name);
		gameObject.SetActive (false);
		profilePanel.RefreshGunIcons();
	}

	public void SelectWeapon(Gun gun){
		if (selectPrimary) {
			Saver.savePrimaryWeapon (gun.name);
		} else {
			Saver.saveSecondaryWeapon (gun.name);
		}
		gameObject.SetActive (false);
		profilePanel.RefreshGunIcons ();
	}

	public void SelectPrimaryWeapon(){
		selectPrimary = true;
		gameObject.SetActive (true);
		throwablesPanel.SetActive (false);
	}

	public void SelectSecondaryWeapon(){
		selectPrimary = false;
		gameObject.SetActive (true);
		throwablesPanel.SetActive (false);
	}

	public void SelectThrowableWeapon(){
		selectPrimary = false;
		gameObject.SetActive (true);
		throwablesPanel.SetActive (true);
		Button selectC4 = selectC4Button.GetComponent<Button>();
		// C4 needs rank 4. Below that, the button is disabled and its Lock overlay shows the
		// requirement; otherwise the overlay is hidden.
		if (RankManager.instance.getRankNumber(Saver.getXP()) < 4){
			selectC4.interactable = false;
			Transform LockPanel = selectC4Button.transform.Find("Lock");
			LockPanel.gameObject.SetActive(true);
			LockPanel.GetChild(0).GetComponent<Text>().text = "Level 4 required";
		}
		else {
			selectC4.interactable = true;
			Transform LockPanel = selectC4Button.transform.Find("Lock");
			LockPanel.gameObject.SetActive(false);
		}
	}

	//create list item for the provided gun
	public void generateGunListItem(Gun gun){
		GameObject newItem = GameObject.Instantiate(GunsListItem);
		// Assigning transform.parent keeps the world scale, so localScale is reset to 1 below to
		// keep the row at its own size inside the container.
		newItem.transform.parent = GunsListContainer.transform;
		Image thisIcon = newItem.transform.Find("Icon").GetComponent<Image>();
		Text thisText = newItem.transform.Find("Text").GetComponent<Text>();
		thisIcon.sprite = gun.gunIcon;
		thisText.text = gun.name;
		newItem.transform.localScale = new Vector3(1, 1, 1);

		// Locked guns get an overlay and no click listener, so they cannot be chosen. Unlocked
		// rows call SelectWeapon with this captured gun.
		Gun thisGun = gun;
		if (!GunDatabase.instance.isUnlocked(gun.name, RankManager.instance.getRankNumber(Saver.getXP()))){
			Transform LockPanel = newItem.transform.Find("Lock");
			LockPanel.gameObject.SetActive(true);
			LockPanel.GetChild(0).GetComponent<Text>().text = "Level " + GunDatabase.instance.LevelRequired(gun.name) + " required";
		}
		else{
			newItem.GetComponent<Button>().onClick.AddListener(() => SelectWeapon(thisGun));
		}
	}

	public void ShowAssaultRifles(){
		ClearGunsList ();
		foreach (Gun g in AssaultRifles){
			generateGunListItem(g);
		}
		// Each row adds 200 units of height, so 4 rifles make the container 800 high; the width is
		// kept.
		GunsListContainer.GetComponent<RectTransform> ().sizeDelta = new Vector2(GunsListContainer.GetComponent<RectTransform> ().sizeDelta.x, AssaultRifles.Length * 200);
	}

	public void ShowShotguns(){
		ClearGunsList ();
		foreach (Gun g in Shotguns){
			generateGunListItem(g);
		}
		GunsListContainer.GetComponent<RectTransform> ().sizeDelta = new Vector2(GunsListContainer.GetComponent<RectTransform> ().sizeDelta.x, Shotguns.Length * 200);
	}

	public void ShowHandguns(){
		ClearGunsList ();
		foreach (Gun g in Handguns){
			generateGunListItem(g);
		}
		GunsListContainer.GetComponent<RectTransform> ().sizeDelta = new Vector2(GunsListContainer.GetComponent<RectTransform> ().sizeDelta.x, Handguns.Length * 200);
	}

	public void ClearGunsList(){
		GunsListContainer.SetActive (false);
		// Destroy takes effect at the end of the frame, so the old rows are still children when
		// the new ones are added in the same call.
		foreach (Transform item in GunsListContainer.transform) {
			Destroy(item.gameObject);
		}
		GunsListContainer.SetActive (true);
	}
}
