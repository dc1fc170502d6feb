/*
 * Turns a click on a sheep, while bullets remain, into a recorded kill and a death animation.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{
    private Animator animator;

    void Awake()
    {
        animator = GetComponentsInParent<Animator>()[0];
    }

    void OnMouseDown()
    {
        if (ClickToShoot.Instance.bullets > 0)
        {
            Hit();
        }
    }

    public void Hit()
    {
        AudioManager.instance.Play("Hit");
        UiManager.Instance.ShotSheep();
        SpawnManager.Instance.killsPerRound++;
        animator.SetTrigger("Death");
        animator.GetComponent<SheepMovement>().Death();
        // Only this component is removed, which stops repeat hits while the body stays for the
        // death animation.
        Destroy(this);
    }
}
