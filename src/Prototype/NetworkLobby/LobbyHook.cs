/*
 * Abstract base whose overridable callback, empty by default, receives the manager plus the lobby
 * and game player objects.
 */
using UnityEngine;

namespace Prototype.NetworkLobby
{
    public abstract class LobbyHook : MonoBehaviour
    {
        public virtual void OnLobbyServerSceneLoadedForPlayer(UnityEngine.Networking.NetworkManager manager, GameObject lobbyPlayer, GameObject gamePlayer)
        {
        }
    }
}
