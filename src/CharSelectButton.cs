/*
 * Each button takes its character index from its own GameObject name, shows that profile picture,
 * and reports clicks to the parent selector.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharSelectButton : MonoBehaviour
{
    CharSelector charSelector;
    Image buttonImage;
    Button b;

    // Use this for initialization
    void Start()
    {
        // This needs a CharSelector on a parent and a name that parses to a valid index, or Start
        // throws.
        charSelector = GetComponentInParent<CharSelector>();
        buttonImage = GetComponent<Image>();

        //sets button image
        buttonImage.sprite = charSelector.profilePics[int.Parse(transform.name)];
        
        //adds later to button
        GetComponent<Button>().onClick.AddListener(() => charSelector.charSelected(int.Parse(transform.name), buttonImage));  
        
    }

 }
