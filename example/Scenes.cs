using UnityEngine.SceneManagement;

/// <summary>
/// The scenes of the build: the menu, and one map layout under each map scene name that the
/// level selector offers.
/// </summary>
public static partial class Scenes
{
	public const string Menu = "Menu";
	public static readonly string[] Maps = { "Carnage", "Theater", "Villa" };

	public static void Register()
	{
		SceneManager.Register(Menu, MenuScene.Create);
		foreach (string map in Maps)
			SceneManager.Register(map, MapScene.Create);
	}
}
