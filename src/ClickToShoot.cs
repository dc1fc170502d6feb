/*
 * Tracks the player's ammunition. Left clicks spend a bullet and play a shot sound, while a reload
 * coroutine adds one bullet per second up to maxBullets.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ClickToShoot : MonoSingleton<ClickToShoot>
{
    public int maxBullets = 5;

    public int bullets;

    private Coroutine lastReaload;

    void Start()
    {
        lastReaload = StartCoroutine(Reload());
    }

    void Update()
    {
        // Space only starts a reload when none is running, so reload coroutines do not stack.
        if (Input.GetKeyDown(KeyCode.Space) && lastReaload == null)
        {
            lastReaload = StartCoroutine(Reload());
        }
        if (Input.GetMouseButtonDown(0))
        {
            if (bullets < 1)
            {
                Empty();
            }
            else
            {
                Shoot();
            }
        }
    }

    void Shoot()
    {
        // Firing interrupts any reload in progress, and the player must press Space again to
        // resume refilling.
        if (lastReaload != null)
        {
            StopCoroutine(lastReaload);
            lastReaload = null;
        }

        bullets--;
        AudioManager.instance.Play("GunShot");
    }

    void Empty()
    {

    }

    IEnumerator Reload()
    {
        while (bullets < maxBullets)
        {
            yield return new WaitForSeconds(1f);
            bullets++;
        }
    }
}
