using UnityEngine;
using UnityEngine.UI;

public class LANCharSelectButton : MonoBehaviour
{
    LANPlayerSelector charSelector;
    Image buttonImage;
    Button b;

    // Use this for initialization
    void Start()
    {
        // The object's name must parse as an integer that indexes profilePics; a non-numeric name
        // makes Start throw.
        charSelector = GetComponentInParent<LANPlayerSelector>();
        buttonImage = GetComponent<Image>();

        //sets button image
        buttonImage.sprite = charSelector.profilePics[int.Parse(transform.name)];

        //adds later to button
        GetComponent<Button>().onClick.AddListener(() => charSelector.charButtonClicked(int.Parse(transform.name)));

    }

}
