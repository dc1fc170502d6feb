/*
 * Moves a sheep from its spawn point to a midpoint and then to an exit point, turning it to face
 * its direction of travel. Reaching the exit counts as a miss and removes the sheep. Death stops
 * the run and removes the sheep two seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SheepMovement : MonoBehaviour
 {
    public float speed;

    public Vector3 midWayPos;
    public Vector3 finalPos;

    private Animator animator;

    public void StartRun()
    {
        StartCoroutine(firstRun());
    }

    IEnumerator firstRun()
    {
        while (Vector3.Distance(midWayPos, transform.position) > 0.1f)
        {
            flipToSide(midWayPos);
            transform.position = Vector3.MoveTowards(transform.position, midWayPos, speed * Time.deltaTime);
            yield return null;
        }

        StartCoroutine(finalRun());
    }

    IEnumerator finalRun()
    {
        flipToSide(finalPos);
        while (Vector3.Distance(finalPos, transform.position) > 0.1f)
        {
            transform.position = Vector3.MoveTowards(transform.position, finalPos, speed * Time.deltaTime);
            yield return null;
        }

        UiManager.Instance.MissedSheep();
        SpawnManager.Instance.removeSheep();
        Destroy(gameObject);
    }

    void flipToSide(Vector3 targetPos)
    {
        // The sign of the x offset picks the facing: a sheep left of its target gets x scale -1,
        // and one right of it or level with it gets 1.
        var distanceToMidPoint = transform.position.x - targetPos.x;
        transform.localScale = new Vector3(Mathf.Sign(distanceToMidPoint), 1, 1);
    }

    public void Death()
    {
        // Stopping the run coroutines keeps a dead sheep from reaching its exit and also being
        // counted as missed.
        StopAllCoroutines();
        Invoke("Dissapear", 2);
    }

    void Dissapear()
    {
        SpawnManager.Instance.removeSheep();
        Destroy(gameObject);
        enabled = false;
    }

  }
