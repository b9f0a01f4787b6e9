/*
 * Character picker for the LAN lobby. It hides the back button while shown and updates the
 * thumbnail when a button reports its index. It hides itself once the selection is confirmed.
 */
using UnityEngine;
using UnityEngine.UI;
using Prototype.NetworkLobby;

public class LANPlayerSelector : MonoBehaviour
{
    public Image thumbnail;

    [Header("Characters Information")]
    public Sprite[] profilePics;
    public Sprite[] smallPics;
    public GameObject backButton;
    public LobbyPlayer myLobbyPlayer;

    public void OnEnable()
    {
        backButton.SetActive(false);
    }

    public void charButtonClicked(int id)
    {

        thumbnail.sprite = profilePics[id];
        print("selected " + id);

    }

    public void selectButtonClicked()
    {
        gameObject.SetActive(false);
    }

}
