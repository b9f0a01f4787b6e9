/*
 * Shows a message with one button whose click runs an optional callback and then hides the panel.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Prototype.NetworkLobby
{
    public class LobbyInfoPanel : MonoBehaviour
    {
        public Text infoText;
        public Text buttonText;
        public Button singleButton;

        public void Display(string info, string buttonInfo, UnityEngine.Events.UnityAction buttonClbk)
        {
            infoText.text = info;
            buttonText.text = buttonInfo;
            // Clearing makes each call replace the previous callback. The hide listener is added
            // last, so the callback runs before the panel closes.
            singleButton.onClick.RemoveAllListeners();

            if (buttonClbk != null)
            {
                singleButton.onClick.AddListener(buttonClbk);
            }
            singleButton.onClick.AddListener(() => { gameObject.SetActive(false); });

            gameObject.SetActive(true);
        }
    }
}
