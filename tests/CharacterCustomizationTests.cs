/*
 * Drives the character customizer through the menu and reads the result off the avatar's recipe in
 * the scene. One test changes a top, a hat, the height and the skin tone, saves, then closes and
 * reopens the menu to check that the saved look comes back. The other calls the customizer
 * directly to check how tops share the torso slot and the tee slot.
 */
using System.IO;
using UMA;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class CharacterCustomizationTests
{
	static readonly Color Tone2 = new Color32(198, 134, 66, 255);
	static readonly Color DefaultTone = new Color32(224, 172, 105, 255);

	/// <summary>
	/// Loads the menu scene as the example builds it, with a saved name so the main menu shows.
	/// </summary>
	public CharacterCustomizationTests()
	{
		TestGame.Start(null, "Ann");
	}

	/// <summary>
	/// Reads the recipe of the first avatar found each time, so every assertion sees the state
	/// after the latest click or call.
	/// </summary>
	static UMAData.UMARecipe Recipe() { return UnityEngine.Object.FindObjectOfType<UMADynamicAvatar>().umaData.umaRecipe; }

	static SlotData Slot(int index) { return Recipe().slotDataList[index]; }

	static void OpenMenu()
	{
		Assert.True(Host.Click("Customize"));
		Host.Wait(0.2f);
	}

	[Fact]
	public void CustomizeSaveAndReopen()
	{
		OpenMenu();
		Assert.Equal("HumanMale", Recipe().raceData.raceName);
		Assert.Equal("HatRedBlack", Slot(7).slotName);
		Assert.Equal(0.5f, GameObject.Find("Height").GetComponent<Slider>().value);

		// A tee before any tone is picked goes over the tone the avatar was made with.
		Host.Click("ClothesTab");
		Host.Wait(0.5f);
		Host.Click("Top0");
		Assert.Equal("Tee", Slot(9).slotName);
		Assert.Equal(DefaultTone, Slot(3).GetOverlayList()[0].color);
		Host.Click("Hat2");
		Host.Click("BodyTab");
		Host.Wait(0.5f);
		// The slider does not reach the DNA at once: half a second later the height is still 0.5,
		// and a second after that it is 0.8.
		Assert.True(Host.Slide("Height", 0.8f));
		Host.Wait(0.5f);
		Assert.Equal(0.5f, Recipe().GetDna<UMADnaHumanoid>().height);
		Host.Wait(1f);
		Assert.Equal(0.8f, Recipe().GetDna<UMADnaHumanoid>().height);
		Host.Click("Save");

		// Closing and reopening shows what was saved, not what the live avatar still holds.
		Host.Click("Close");
		Host.Frame();
		OpenMenu();
		Assert.Equal("Torso Tee", Slot(3).slotName);
		Assert.Equal(DefaultTone, Slot(3).GetOverlayList()[0].color);
		Assert.Equal("Tee", Slot(9).slotName);
		Assert.Equal("Beret", Slot(7).slotName);
		Assert.Equal(0.8f, GameObject.Find("Height").GetComponent<Slider>().value);

		Assert.True(Host.Click("Skin2"));
		// The saved tone changes on the click itself, with no frame run.
		Assert.Equal("C68642", Saver.getSkinTone());
		Host.Click("ClothesTab");
		Host.Wait(0.5f);
		Host.Click("Hat0");
		// Picking hat 0 leaves the hat slot empty rather than filling it with a hat.
		Assert.Null(Slot(7));
	}

	[Fact]
	public void TopsReplaceTorsoAndTee()
	{
		OpenMenu();
		Host.Click("Skin2");
		CharacterCustomizer customizer = CharacterCustomizer.instance;

		// Top 0 turns slot 3 into the tee torso in the picked tone and puts the green tee on slot
		// 9.
		customizer.SetTopClothing(0);
		Assert.Equal("Torso Tee", Slot(3).slotName);
		Assert.Equal(Tone2, Slot(3).GetOverlayList()[0].color);
		Assert.Equal("Tee Green", Slot(9).GetOverlayList()[0].overlayName);

		// The jacket goes over slot 3 and empties slot 9.
		customizer.SetTopClothing(1);
		Assert.Equal("Jacket Camo", Slot(3).GetOverlayList()[0].overlayName);
		Assert.Null(Slot(9));

		// The tee is put back first so that top 2 is seen emptying a filled slot 9 and restoring
		// the bare body torso.
		customizer.SetTopClothing(0);
		customizer.SetTopClothing(2);
		Assert.Equal("MaleTorso", Slot(3).slotName);
		Assert.Equal("MaleBody01", Slot(3).GetOverlayList()[0].overlayName);
		Assert.Null(Slot(9));
	}
}
