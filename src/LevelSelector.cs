/*
 * Lets the player pick a level for a single-player lobby game. sceneNames, mapType, displayImages
 * and descriptions are parallel arrays read at one shared index. The chosen entry is pushed into
 * the LobbyManager and the preview UI.
 */
using UnityEngine;
using Prototype.NetworkLobby;
using UnityEngine.UI;
using UnityEngine.Networking;

public class LevelSelector : MonoBehaviour {


    public string[] sceneNames;

    public GameUtils.Map[] mapType;

    public Sprite[] displayImages;

    public string[] descriptions;

    public  LobbyManager lobbyManager;


    public Text descriptionText;
    public Image sceneThumbnail;
    
    //scene currently selected
    private int currentSceneIndex = 0;

    /// <summary>
    /// Re-applies the current entry each time the panel is enabled, so the lobby holds a scene
    /// before any click.
    /// </summary>
    void OnEnable () {

        //set defaults
        lobbyManager.playScene = sceneNames[currentSceneIndex];
        lobbyManager.SetSinglePlayerMapType(mapType[currentSceneIndex]);
        descriptionText.text = descriptions[currentSceneIndex];
        sceneThumbnail.sprite = displayImages[currentSceneIndex];

    }

    /// <summary>
    /// The selection is set again before hosting starts.
    /// </summary>
    public void StartGame()
    {
        lobbyManager.playScene = sceneNames[currentSceneIndex];
        lobbyManager.SetSinglePlayerMapType(mapType[currentSceneIndex]);
        lobbyManager.singlePlayer = true;
        lobbyManager.minPlayers = 1;
        print("starting scene " + lobbyManager.playScene);

        lobbyManager.StartHost();

    }

    public void NextScene()
    {
        // The index wraps around: with three scenes, index 2 goes back to 0.
        if (currentSceneIndex < sceneNames.Length - 1)
        {
            currentSceneIndex++;
        }
        else
        {
            currentSceneIndex = 0;
        }

        //set scene
        lobbyManager.playScene = sceneNames[currentSceneIndex];
        lobbyManager.SetSinglePlayerMapType(mapType[currentSceneIndex]);

        print("set lobbymanager scene to " + lobbyManager.playScene);

        //set image
        sceneThumbnail.sprite = displayImages[currentSceneIndex];

        //set description
        descriptionText.text = descriptions[currentSceneIndex];

    }
}
