/*
 * A single shared voice bank that plays random dialogue clips on a caller's AudioSource. Start
 * registers the instance and copies each clip array into an available list. Clips are drawn from
 * that list without repeats until it empties, and then it is refilled. PlayVoice enforces a shared
 * random gap between lines, plus separate gaps for engage and curse lines, and reports whether a
 * line played so callers can show a speech bubble.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyVoice : MonoBehaviour {
    public enum DialogueType
    {
        GetAlerted, RunForCover, EngageEnemy, Curses, LookingForPlayer, PlayerDied, FellowTerroristDied
    }
    public AudioClip[] GetAlerted;
    public AudioClip[] EngageEnemy;
    public AudioClip[] Curses;
    public AudioClip[] RunForCover;
    public AudioClip[] LookingForPlayer;
    public AudioClip[] PlayerDied;
    public AudioClip[] FellowTerroristDied;
    public List<AudioClip> AvailGetAlerted;
    public List<AudioClip> AvailEngageEnemy;
    public List<AudioClip> AvailCurses;
    public List<AudioClip> AvailRunForCover;
    public List<AudioClip> AvailLookingForPlayer;
    public List<AudioClip> AvailPlayerDied;
    public List<AudioClip> AvailFellowTerroristDied;
    /// <summary>
    /// Assigned in Start, so it stays null until this object's Start has run.
    /// </summary>
    public static EnemyVoice instance;
    /// <summary>
    /// Each gap check draws a fresh random threshold between these bounds, so the required wait
    /// varies from call to call.
    /// </summary>
    public float minAudioGap = 3f;
    public float maxAudioGap = 6f;
    float lastEngageAudioTime;
    float lastCurseAudioTime;
    float lastAudioTime;
    public Transform player;
    string killerName;

    void Start()
    {
        instance = this;
        FillList(AvailCurses, Curses);
        FillList(AvailEngageEnemy, EngageEnemy);
        FillList(AvailFellowTerroristDied, FellowTerroristDied);
        FillList(AvailGetAlerted, GetAlerted);
        FillList(AvailLookingForPlayer, LookingForPlayer);
        FillList(AvailPlayerDied, PlayerDied);
        FillList(AvailRunForCover, RunForCover);
    }
    void FillList(List<AudioClip> list, AudioClip[] array)
    {
        list.Clear();
        foreach (AudioClip clip in array)
        {
            list.Add(clip);
        }
    }
    /// <summary>
    /// Removes the drawn clip so it cannot repeat until every other clip has played, and refills
    /// once the list empties. With three clips, the fourth draw comes from a full list again, so it
    /// may match the third. It returns null when the array is empty.
    /// </summary>
    AudioClip GetUniqueRandomAudioClip(List<AudioClip> list, AudioClip[] array)
    {
        if (array.Length == 0)
        {
            return null;
        }
        AudioClip clip = list[UnityEngine.Random.Range(0, list.Count)];
        list.Remove(clip);
        if (list.Count == 0)
        {
            FillList(list, array);
        }
        return clip;
    }
    public void SpeakForPlayerDeath(string killerName)
    {
        this.killerName = killerName;
        // Delayed by 1 second. The killer is looked up by object name when the delay ends, and
        // says nothing if it is gone by then.
        Invoke("speakForDead", 1f);
    }
    void speakForDead(){
        // Find matches by name, so when several objects share killerName, the first match found
        // speaks.
        GameObject killer = GameObject.Find(killerName);
        if (killer != null)
            GameUtils.playSound(GetUniqueRandomAudioClip(AvailPlayerDied, PlayerDied), killer.GetComponent<AudioSource>());
    }
    public void SpeakForTerroristDeath()
    {

    }
    public bool PlayVoice(AudioSource audioSource, DialogueType dialogueType, string playerName)
    {
        // Returns false without playing while the source is busy or the shared gap has not yet
        // passed.
        if (audioSource.isPlaying || Time.time < lastAudioTime + UnityEngine.Random.Range(minAudioGap, maxAudioGap))
        {
            return false;
        }
        // The shared timer is stamped before the type checks and put back when nothing plays, so
        // only a played line delays every other voice.
        float previousAudioTime = lastAudioTime;
        lastAudioTime = Time.time;
        switch (dialogueType)
        {
            case DialogueType.GetAlerted:
                GameUtils.playSound(GetUniqueRandomAudioClip(AvailGetAlerted, GetAlerted), audioSource);
                return true;
            case DialogueType.RunForCover:
                GameUtils.playSound(GetUniqueRandomAudioClip(AvailRunForCover, RunForCover), audioSource);
                return true;
            case DialogueType.EngageEnemy:
                // Engage lines also need their own gap, on top of the shared one.
                if (Time.time > lastEngageAudioTime + UnityEngine.Random.Range(minAudioGap, maxAudioGap))
                {
                    lastEngageAudioTime = Time.time;
                    GameUtils.playSound(GetUniqueRandomAudioClip(AvailEngageEnemy, EngageEnemy), audioSource);
                    return true;
                }
                break;
            case DialogueType.Curses:
                if (Time.time > lastCurseAudioTime + UnityEngine.Random.Range(minAudioGap, maxAudioGap))
                {
                    lastCurseAudioTime = Time.time;
                    GameUtils.playSound(GetUniqueRandomAudioClip(AvailCurses, Curses), audioSource);
                    return true;
                }
                break;
            case DialogueType.LookingForPlayer:
                if (Time.time > lastCurseAudioTime + UnityEngine.Random.Range(minAudioGap, maxAudioGap))
                {
                    GameUtils.playSound(GetUniqueRandomAudioClip(AvailLookingForPlayer, LookingForPlayer), audioSource);
                    return true;
                }
                break;
            // PlayerDied and FellowTerroristDied play nothing through this method and always
            // return false.
            case DialogueType.PlayerDied:
                break;
            case DialogueType.FellowTerroristDied:
                break;
            default:
                break;
        }
        lastAudioTime = previousAudioTime;
        return false;
    }
}
