using System;
using System.IO;
using UMA;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class CharacterCustomizationTests
{
	static readonly Color Tone2 = new Color32(198, 134, 66, 255);

	/// <summary>
	/// Loads the menu scene as the example builds it, with a saved name so the main menu shows.
	/// </summary>
	public CharacterCustomizationTests()
	{
		TestGame.Start(null, "Ann");
	}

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

		Assert.True(Host.Click("Skin2"));
		Assert.Equal("C68642", Saver.getSkinTone());
		Host.Click("ClothesTab");
		Host.Wait(0.5f);
		Host.Click("Top0");
		Host.Click("Hat2");
		Host.Click("Top1");
		Host.Click("BodyTab");
		Host.Wait(0.5f);
		Assert.True(Host.Slide("Height", 0.8f));
		Host.Wait(0.5f);
		Assert.Equal(0.5f, Recipe().GetDna<UMADnaHumanoid>().height);
		Host.Wait(1f);
		Assert.Equal(0.8f, Recipe().GetDna<UMADnaHumanoid>().height);
		Host.Click("Save");

		Host.Click("Back");
		Host.Frame();
		OpenMenu();
		Assert.Equal("Jacket", Slot(3).slotName);
		Assert.Null(Slot(9));
		Assert.Equal("Beret", Slot(7).slotName);
		Assert.Equal(Tone2, Slot(2).GetOverlayList()[0].color);
		Assert.Equal(0.8f, GameObject.Find("Height").GetComponent<Slider>().value);

		Host.Click("ClothesTab");
		Host.Wait(0.5f);
		Host.Click("Hat0");
		Assert.Null(Slot(7));
	}

	[Fact]
	public void RecipeRoundTrip()
	{
		UMAContext context = UnityEngine.Object.FindObjectOfType<UMAContext>();
		UMAData.UMARecipe recipe = new UMAData.UMARecipe { slotDataList = new SlotData[3] };
		recipe.SetRace(context.raceLibrary.GetRace("HumanMale"));
		recipe.slotDataList[2] = context.slotLibrary.InstantiateSlot("Pants");
		recipe.slotDataList[2].AddOverlay(context.overlayLibrary.InstantiateOverlay("Pants Brown", Tone2));
		recipe.slotDataList[2].AddOverlay(context.overlayLibrary.InstantiateOverlay("MaleBody01"));
		recipe.AddDna(new UMADnaHumanoid { waist = 0.3f });
		UMATextRecipe text = ScriptableObject.CreateInstance<UMATextRecipe>();
		text.Save(recipe, context);

		UMAData.UMARecipe loaded = new UMAData.UMARecipe();
		text.Load(loaded, context);
		Assert.Equal("HumanMale", loaded.raceData.raceName);
		Assert.Equal(3, loaded.slotDataList.Length);
		Assert.Null(loaded.slotDataList[0]);
		Assert.Equal("Pants", loaded.slotDataList[2].slotName);
		Assert.Equal("MaleBody01", loaded.slotDataList[2].GetOverlayList()[1].overlayName);
		Assert.Equal(Tone2, loaded.slotDataList[2].GetOverlayList()[0].color);
		Assert.Equal(Color.white, loaded.slotDataList[2].GetOverlayList()[1].color);
		Assert.Equal(0.3f, loaded.GetDna<UMADnaHumanoid>().waist);
		Assert.Equal(0.5f, loaded.GetDna<UMADnaHumanoid>().height);

		text.recipeString = text.recipeString.Replace("Pants Brown", "Pants Blue");
		Assert.Throws<ArgumentException>(() => text.Load(new UMAData.UMARecipe(), context));
	}

	[Fact]
	public void TopsReplaceTorsoAndTee()
	{
		OpenMenu();
		Host.Click("Skin2");
		CharacterCustomizer customizer = CharacterCustomizer.instance;

		customizer.SetTopClothing(0);
		Assert.Equal("Torso Tee", Slot(3).slotName);
		Assert.Equal(Tone2, Slot(3).GetOverlayList()[0].color);
		Assert.Equal("Tee Green", Slot(9).GetOverlayList()[0].overlayName);

		customizer.SetTopClothing(1);
		Assert.Equal("Jacket Camo", Slot(3).GetOverlayList()[0].overlayName);
		Assert.Null(Slot(9));

		customizer.SetTopClothing(0);
		customizer.SetTopClothing(2);
		Assert.Equal("MaleTorso", Slot(3).slotName);
		Assert.Equal("MaleBody01", Slot(3).GetOverlayList()[0].overlayName);
		Assert.Null(Slot(9));
	}
}
