/*
 * Takes a character index from its buttons and shows that character's profile picture in the
 * thumbnail. It also hands the matching prefab to the single-player starter for player 1 or player
 * 2.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharSelector : MonoBehaviour
{
    public Image thumbnail;
    
    [Header("Characters Information")]
    public GameObject[] prefabs;
    public Transform[] spawnPoints;
    public Sprite[] profilePics;
    public Sprite[] smallPics;

    public SinglePlayerStarter singlePlayerStarter;

    //sets what is should the result belong towhich player 
    public int forPlayer = 1; 

    void Start()
    {
        
    }

    void Update()
    {
    }

    public void charSelected(int id, Image buttonImage)
    {
        
        thumbnail.sprite = profilePics[id];
       
        // A forPlayer value other than 1 or 2 updates only the thumbnail.
        if (forPlayer == 1)
        {
            singlePlayerStarter.setPlayer1Prefab(prefabs[id]);
        }
        else if (forPlayer == 2)
        {
            singlePlayerStarter.setPlayer2Prefab(prefabs[id]);
        }
       

    }
    
}
