/*
 * Hides every renderer under objectToHide while this object is more than distanceToStartHide above
 * the player, and shows them again otherwise. Until a player is set, each frame searches for one.
 */
using UnityEngine;

public class SanFloorHider : MonoBehaviour
{
    public Transform player;
    private float heightDifference;

    public GameObject objectToHide;
    bool hidden = false;
    public float distanceToStartHide = 1.2f;

    private Renderer[] rs;

    void Start()
    {
        rs = objectToHide.GetComponentsInChildren<Renderer>();
    }

    void Update()
    {
        if (player != null)
        {
            heightDifference = transform.position.y - player.position.y;
            // For example, this object at y 5 and the player at 3.5 gives a difference of 1.5,
            // above 1.2, so the renderers are hidden.
            if (heightDifference > distanceToStartHide)
            {
                if (!hidden)
                {
                    Hide();
                }
            }
            else
            {
                if (hidden)
                {
                    Show();
                }
                // objectToHide is also reactivated on every frame that takes this branch.
                objectToHide.SetActive(true);
            }
            
        }
        else
        {
            findPlayer();
        }
    }

    void Hide()
    {
        hidden = true;
        foreach (Renderer r in rs)
        {
            r.enabled = false;
        }
    }

    void Show()
    {
        foreach (Renderer r in rs)
        {
            r.enabled = true;
        }
        hidden = false;
    }

    /// <summary>
    /// Takes a Player-tagged object on layer 10; if several match, the last one found wins.
    /// </summary>
    void findPlayer()
    {
        GameObject[] ps = GameObject.FindGameObjectsWithTag("Player");
        foreach (GameObject p in ps)
        {
            if (p.layer == 10)
            {
                player = p.transform;
            }
        }
    }
}
