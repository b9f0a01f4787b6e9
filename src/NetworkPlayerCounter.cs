/*
 * Holds one static player count, starting at zero, shared by all.
 */
using UnityEngine;

public class NetworkPlayerCounter : MonoBehaviour {

    public static int numberOfPlayers = 0;
    
}
