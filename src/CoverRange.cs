/*
 * Tracks the cover points, found by tag, that lie inside this trigger and picks one for the linked
 * enemy to run to. The pick is registered as taken with GameManager, so later searches by any
 * enemy skip it. The search first prefers nearby points the player cannot see, then any free
 * nearby point, then a random free point anywhere in the level. A point claimed by
 * FindMostAppropriateCover stays taken until NotUsingCover releases it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class CoverRange : MonoBehaviour
{
    public Enemy thisEnemy;
    /// <summary>
    /// Gathered once in Start, so cover points created later are never considered.
    /// </summary>
    GameObject[] allCoverPoints;
    /// <summary>
    /// Filled and emptied by the trigger callbacks, so it holds only tagged points currently
    /// overlapping this collider.
    /// </summary>
    List<Transform> coversInRange = new List<Transform>();
    public Transform currentCoverPoint;
    public string coverPointTag = "EnemyCoverPoint";

    void Start()
    {
        allCoverPoints = GameObject.FindGameObjectsWithTag(coverPointTag);
    }
    /// <summary>
    /// Picks any cover point in the level uniformly. It neither checks nor claims availability, and
    /// it needs at least one tagged point to exist.
    /// </summary>
    public Transform RandomCoverPoint()
    {
        return allCoverPoints[UnityEngine.Random.Range(0, allCoverPoints.Length)].transform;
    }

    /// <summary>
    /// Claims the point it returns, so the caller must later release it through NotUsingCover.
    /// </summary>
    public Vector3 FindMostAppropriateCover()
    {
        Transform player = thisEnemy.player;
        foreach (Transform coverPoint in coversInRange)
        {
            if (IsCoverPointHidden(coverPoint.position, player.position))
            {
                if (GameManager.Instance.IsCoverPointUnused(coverPoint))
                {
                    GameManager.Instance.UsingACoverPoint(coverPoint);
                    currentCoverPoint = coverPoint;
                    return coverPoint.position;
                }
            }
        }
        // Second pass drops the hidden requirement and takes the first free point in range, in
        // trigger-entry order.
        foreach (Transform coverPoint in coversInRange)
        {
            if (GameManager.Instance.IsCoverPointUnused(coverPoint))
            {
                GameManager.Instance.UsingACoverPoint(coverPoint);
                currentCoverPoint = coverPoint;
                return coverPoint.position;
            }
        }
        // Vector3.zero tells the caller that no point in the level is free.
        GameObject[] unusedCoverPoints = System.Array.FindAll(allCoverPoints, coverPoint => GameManager.Instance.IsCoverPointUnused(coverPoint.transform));
        if (unusedCoverPoints.Length == 0)
        {
            return Vector3.zero;
        }
        // Falls back to a random free point anywhere in the level, which may lie far outside this
        // trigger.
        Transform randomCover = unusedCoverPoints[UnityEngine.Random.Range(0, unusedCoverPoints.Length)].transform;
        GameManager.Instance.UsingACoverPoint(randomCover);
        currentCoverPoint = randomCover;
        return randomCover.position;
    }
    public void NotUsingCover()
    {
        if (currentCoverPoint != null)
        {
            GameManager.Instance.NotUsingCoverPoint(currentCoverPoint);
        }
        currentCoverPoint = null;
    }
    bool IsCoverPointHidden(Vector3 coverPointPosition, Vector3 playerPosition)
    {
        RaycastHit hit;
        // The ray runs from the cover point toward the player with no length limit. The point
        // counts as hidden if the first hit is not the player, or if nothing is hit at all.
        if (Physics.Raycast(coverPointPosition, playerPosition - coverPointPosition, out hit))
        {
            return hit.collider.tag == "Player" ? false : true;
        }
        return true;
    }
    public void OnTriggerEnter(Collider other)
    {
        if (other.tag == coverPointTag)
        {
            coversInRange.Add(other.transform);
        }
    }
    public void OnTriggerExit(Collider other)
    {
        if (other.tag == coverPointTag)
        {
            coversInRange.Remove(other.transform);
        }
    }
}
