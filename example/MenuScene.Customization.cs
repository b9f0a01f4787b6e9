/*
 * Builds the menu's character customization. One UMAMaker object holds the generator and the slot,
 * overlay and race libraries, and the UMAContext and the CharacterCustomizer are both pointed at
 * those same components. The customizer gets fixed skin tones, tops and hats. The panel's buttons
 * are generated from those arrays by index and call CharacterCustomizer.instance or the
 * CharacterCustomizationMenu. The panel lives under the canvas and is opened by a Customize button
 * on the lobby's main menu panel.
 */
using Prototype.NetworkLobby;
using UMA;
using UnityEngine;
using UnityEngine.UI;

public static partial class MenuScene
{
	/// <summary>
	/// Order matters: the slider built for entry i is assigned to the menu field at the same index,
	/// so armWidth is sliders[0] and UpperWeight is sliders[8].
	/// </summary>
	static readonly string[] BodySliders = { "armWidth", "forearmWidth", "legSize", "LowerMuscle", "LowerWeight", "Height", "Waist", "UpperMuscle", "UpperWeight" };

	/// <summary>
	/// Character customization: the UMA maker with its generator and libraries, the customizer with
	/// its skin tones, tops and hats, and the panel that the main menu's Customize button opens,
	/// with a body screen (sliders and skin tones) and a clothes screen (tops and hats).
	/// </summary>
	static partial void BuildCustomization(LobbyManager lobby, LobbyMainMenu mainMenu, Transform canvas)
	{
		GameObject maker = Build.Object("UMAMaker", null);
		maker.tag = "sceneumamaker";
		UMAMakerLegacy umaMaker = maker.AddComponent<UMAMakerLegacy>();
		// The generator and libraries are components on the maker object itself, so the maker, its
		// context and the customizer below all share the same instances.
		umaMaker.generator = maker.AddComponent<UMAGeneratorBase>();
		umaMaker.slotLibraray = maker.AddComponent<SlotLibrary>();
		umaMaker.slotLibraray.slotNames = new[] { "MaleEyes", "MaleFace", "MaleTorso", "Torso Tee", "MaleHands", "MaleLegs", "MaleFeet", "Pants", "Tee", "Jacket", "HatRedBlack", "Beret" };
		umaMaker.overlayLibrary = maker.AddComponent<OverlayLibrary>();
		umaMaker.overlayLibrary.overlayNames = new[] { "EyeOverlay", "MaleHead02", "MaleBody01", "Pants Brown", "Tee Green", "Jacket Camo", "HatRedBlack", "Beret Green" };
		umaMaker.raceLibrary = maker.AddComponent<RaceLibrary>();
		umaMaker.raceLibrary.raceNames = new[] { "HumanMale" };
		UMAContext context = maker.AddComponent<UMAContext>();
		context.slotLibrary = umaMaker.slotLibraray;
		context.overlayLibrary = umaMaker.overlayLibrary;
		context.raceLibrary = umaMaker.raceLibrary;

		CharacterCustomizer customizer = Build.Add<CharacterCustomizer>("CharacterCustomizer", null);
		customizer.generator = umaMaker.generator;
		customizer.slotLibraray = umaMaker.slotLibraray;
		customizer.overlayLibrary = umaMaker.overlayLibrary;
		customizer.raceLibrary = umaMaker.raceLibrary;
		customizer.animController = new RuntimeAnimatorController { name = "MenuIdle" };
		customizer.characterPosition = Build.Object("CharacterPosition", null).transform;
		customizer.characterPosition.position = new Vector3(0f, 0f, 5f);
		customizer.gunDummy = Build.Object("GunDummy", null).transform;
		Build.Object("LeftHandTarget", customizer.gunDummy);
		// Five tones, given as Color32 and converted to Color. Their count decides how many skin
		// buttons are made, labelled Skin 1 to Skin 5.
		customizer.skinTones = new Color[]
		{
			new Color32(255, 224, 196, 255),
			new Color32(234, 192, 134, 255),
			new Color32(198, 134, 66, 255),
			new Color32(141, 85, 36, 255),
			new Color32(224, 172, 105, 255),
		};
		// The third top and the first hat carry no slot name and an empty texture list; their
		// buttons still get made like the others.
		customizer.clothesTops = new[]
		{
			new CharacterCustomizer.ClothesTop { displayName = "Green Tee", slotName = "Tee", type = CharacterCustomizer.TopType.HALFSLEEVE, textureNames = new[] { "Tee Green" } },
			new CharacterCustomizer.ClothesTop { displayName = "Camo Jacket", slotName = "Jacket", type = CharacterCustomizer.TopType.FULLSLEEVE, textureNames = new[] { "Jacket Camo" } },
			new CharacterCustomizer.ClothesTop { displayName = "No Top", type = CharacterCustomizer.TopType.NONE, textureNames = new string[0] },
		};
		customizer.hats = new[]
		{
			new CharacterCustomizer.Hat { displayName = "No Hat", textureNames = new string[0] },
			new CharacterCustomizer.Hat { displayName = "Red Black Cap", slotName = "HatRedBlack", textureNames = new[] { "HatRedBlack" } },
			new CharacterCustomizer.Hat { displayName = "Green Beret", slotName = "Beret", textureNames = new[] { "Beret Green" } },
		};

		// Inactive until Customize: its OnEnable needs the customizer's Start to have run.
		RectTransform panel = Build.Panel("CustomizationPanel", canvas, false);
		CharacterCustomizationMenu menu = panel.gameObject.AddComponent<CharacterCustomizationMenu>();
		RectTransform bodyScreen = Build.Panel("BodyScreen", panel);
		// Only the body screen starts active, and it is the current screen. In screens, index 0 is
		// the body screen and 1 the clothes screen, which are the numbers the tab buttons pass to
		// ChangeTo.
		RectTransform clothesScreen = Build.Panel("ClothesScreen", panel, false);
		menu.screens = new[] { bodyScreen.gameObject, clothesScreen.gameObject };
		menu.currentScreen = bodyScreen.gameObject;
		Build.Button("BodyTab", panel, "Body", () => menu.ChangeTo(0));
		Build.Button("ClothesTab", panel, "Clothes", () => menu.ChangeTo(1));
		// instance is read when the button is clicked, not when it is built.
		Build.Button("Save", panel, "Save", () => CharacterCustomizer.instance.Save());

		Slider[] sliders = new Slider[BodySliders.Length];
		for (int i = 0; i < BodySliders.Length; i++)
		{
			sliders[i] = Build.Slider(BodySliders[i], bodyScreen, 0f, 1f);
			// The slider's value is ignored; every change just calls SetBodyAttributes.
			sliders[i].onValueChanged.AddListener(value => menu.SetBodyAttributes());
		}
		menu.armWidth = sliders[0];
		menu.forearmWidth = sliders[1];
		menu.legSize = sliders[2];
		menu.LowerMuscle = sliders[3];
		menu.LowerWeight = sliders[4];
		menu.Height = sliders[5];
		menu.Waist = sliders[6];
		menu.UpperMuscle = sliders[7];
		menu.UpperWeight = sliders[8];
		for (int i = 0; i < customizer.skinTones.Length; i++)
		{
			// Copied on each pass because a lambda capturing i directly would see the loop's final
			// value, 5, on every button; tone keeps 0 to 4.
			int tone = i;
			Build.Button("Skin" + i, bodyScreen, "Skin " + (i + 1), () =>
			{
				CharacterCustomizer.instance.SetSkinTone(tone);
				// A skin click applies the tone and saves it at once, while tops and hats only go
				// through the menu.
				CharacterCustomizer.instance.SaveSkinTone();
			});
		}

		for (int i = 0; i < customizer.clothesTops.Length; i++)
		{
			int top = i;
			Build.Button("Top" + i, clothesScreen, customizer.clothesTops[i].displayName, () => menu.SetTop(top));
		}
		for (int i = 0; i < customizer.hats.Length; i++)
		{
			int hat = i;
			Build.Button("Hat" + i, clothesScreen, customizer.hats[i].displayName, () => menu.SetHat(hat));
		}

		Build.Button("CloseCustomization", panel, "Close", () => panel.gameObject.SetActive(false));
		// The opener sits on the lobby's main menu panel, while the panel itself is under the
		// canvas.
		Build.Button("Customize", lobby.mainMenuPanel, "Customize", () => panel.gameObject.SetActive(true));
	}
}
