/*
 * Drives the character customization screens: enabling the menu asks CharacterCustomizer to build
 * a preview character from this menu, and disabling deletes it, while the hat, top and body
 * handlers forward to the same singleton. ChangeTo swaps screens by fading the current panel's
 * CanvasGroup out, deactivating it, then fading the chosen panel in, and only that last step makes
 * the new panel interactable.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class CharacterCustomizationMenu : MonoBehaviour {


	public GameObject[] screens;
	public GameObject currentScreen;
    
	//male standard character
	
	public Slider armWidth;
	public Slider forearmWidth;
	public Slider legSize;


	public Slider LowerMuscle;
	public Slider LowerWeight;
	public Slider Height;
	public Slider Waist;
    public Slider UpperMuscle;
    public Slider UpperWeight;

    public float panelFadeSpeed = 5f;

	public void OnEnable() {
		CharacterCustomizer.instance.InstantiateCharacter(this);
	}

	public void OnDisable() {
		CharacterCustomizer.instance.DeleteCharacter();
	}

	public void SetHat(int index) {
		CharacterCustomizer.instance.SetHat(index);
	}

	public void SetTop(int index) {
		CharacterCustomizer.instance.SetTopClothing(index);
	}

	public void SetBodyAttributes() {
		CharacterCustomizer.instance.updateShapeAttrs();
	}

	public void ChangeTo(int index) {
		print("changing to " + screens[index].name);
		StartCoroutine(ChangeWithFadeTo(screens[index]));
	}

	/// <summary>
	/// With panelFadeSpeed 5 each fade lasts about 0.2 s; a null currentScreen skips the fade-out,
	/// and a null newPanel fades the current one out and leaves currentScreen null.
	/// </summary>
	IEnumerator ChangeWithFadeTo(GameObject newPanel) {
        if(currentScreen != null)
        {
            CanvasGroup canvasGroup = currentScreen.GetComponent<CanvasGroup>();
            // Input is blocked on the outgoing panel first, so it cannot be clicked while it
            // fades.
            canvasGroup.interactable = false;

            if (newPanel != null)
            {
                newPanel.SetActive(true);

                CanvasGroup newPanelCanvasGroup = newPanel.GetComponent<CanvasGroup>();
                newPanelCanvasGroup.interactable = false; //make the new panel be not interactable since it is not done fading in.
                newPanelCanvasGroup.alpha = 0;
            }

            //Fade the current panel out
            while (canvasGroup.alpha > 0)
            {
                canvasGroup.alpha -= Time.deltaTime * panelFadeSpeed;
                yield return null;
            }

            currentScreen.SetActive(false);
        }


		//Do we want to instantiate another panel after the fade?
		if (newPanel != null) {
            CanvasGroup canvasGroup = newPanel.GetComponent<CanvasGroup>();
			canvasGroup.alpha = 0;
			newPanel.SetActive(true);

			//fade it in
			while (canvasGroup.alpha < 1) {
				canvasGroup.alpha += Time.deltaTime * panelFadeSpeed;
				yield return null;
			}

			canvasGroup.interactable = true;
		}

        currentScreen = newPanel;
	}

	void Start () {
		
	}
	
	void Update () {
		
	}
}
