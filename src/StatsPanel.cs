/*
 * Fills the stats labels from Saver's stored scores each time the panel is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatsPanel : MonoBehaviour {
    [Header("Stats Panel")]
    public GameObject statsPanel;
    public Text terroristsKilled;
    public Text localPlayersKilled;
    public Text singlePlayerWins;
    public Text maxKillStreak;
    public Text experiencePoints;
    public Text easyWins;
    public Text normalWins;
    public Text hardWins;
    public Text closeKills;
    public Text farKills;
    public Text killsPistol;
    public Text killsShotgun;
    public Text killsMelee;
    public Text killsGrenade;

    public void OnEnable()
    {
        // Concatenating with an empty string turns each score into text. Some keys differ from the
        // field names: normalWins reads "MediumWins", killsGrenade reads "KillsFrag" and
        // terroristsKilled reads "AIsKilled".
        terroristsKilled.text = "" + Saver.getScore("AIsKilled");
        localPlayersKilled.text = "" + Saver.getScore("PlayersKilled");
        singlePlayerWins.text = "" + Saver.getScore("SinglePlayerWins");
        maxKillStreak.text = "" + Saver.getScore("KillStreak");
        experiencePoints.text = "" + Saver.getScore("xp");
        easyWins.text = "" + Saver.getScore("EasyWins");
        normalWins.text = "" + Saver.getScore("MediumWins");
        hardWins.text = "" + Saver.getScore("HardWins");
        closeKills.text = "" + Saver.getScore("CloseKills");
        farKills.text = "" + Saver.getScore("FarKills");
        killsPistol.text = "" + Saver.getScore("KillsPistol");
        killsShotgun.text = "" + Saver.getScore("KillsShotgun");
        killsMelee.text = "" + Saver.getScore("KillsMelee");
        killsGrenade.text = "" + Saver.getScore("KillsFrag");    }
}
