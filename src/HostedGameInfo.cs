/*
 * Plain holder for a hosted game's display name and the IP address a client connects to, set and
 * read through methods.
 */
using UnityEngine;

public class HostedGameInfo
{
    string gameName;
    string ipAddress;

    public string getGameName()
    {
        return gameName;
    }

    public string getIPAddress()
    {
        return ipAddress;
    }

    public void setGameName(string gameName)
    {
        this.gameName = gameName;
    }

    public void setIPAddress(string ipAddress)
    {
        this.ipAddress = ipAddress;
    }
}
