/*
 * Runs the round loop: each wave spawns ten sheep on random start, middle and end points. When the
 * last sheep is removed, the next wave starts if enough were shot, and otherwise the game ends.
 * Speed and required kills grow with each wave, and clearing wave ten shows the win sequence.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SpawnManager : MonoSingleton<SpawnManager>
{
    public GameObject sheepPrefab;

    private int killsRequired = 1;
    public int wave;
    [HideInInspector]
    public int killsPerRound;
    [HideInInspector]
    public int sheepLeft;
    public float initialSpeed;
    float roundSpeed;

    [SerializeField] GameObject[] startPoints;
    [SerializeField] GameObject[] middlePoints;
    [SerializeField] GameObject[] finalPoints;

    private void Start()
    {
        StartCoroutine(NewRound());
    }

    IEnumerator Spawn()
    {
        // sheepLeft is set to the full ten before any sheep spawns, so removals during the
        // spawning window cannot end the round early.
        sheepLeft = 10;
        for (var i = 0; i <  10; i++)
        {
            var wait = new WaitForSeconds(1.5f);
            var startIndex = Random.Range(0, startPoints.Length);
            var midIndex = Random.Range(0, middlePoints.Length);
            var finalIndex = Random.Range(0, finalPoints.Length);
            var sheep = Instantiate(sheepPrefab, startPoints[startIndex].transform.position, Quaternion.identity).GetComponent<SheepMovement>();
            sheep.midWayPos = middlePoints[midIndex].transform.position;
            sheep.finalPos = finalPoints[finalIndex].transform.position;
            sheep.speed = roundSpeed;
            sheep.StartRun();
            yield return wait;
        }
    }

    public void removeSheep()
    {
        sheepLeft--;
        if (sheepLeft < 1)
        {
            // Example: in wave 3 killsRequired is 3, so three or more kills advance the game and
            // two or fewer end it.
            if (killsPerRound >= killsRequired)
            {
                StartCoroutine(NewRound());
            } else
            {
                StartCoroutine(GameOver());
            }
        }
    }

    IEnumerator NewRound()
    {
        AudioManager.instance.Play("RoundWin");
        wave++;
        // Wave 11 is reached only after clearing wave ten, so it triggers the ending instead of
        // another round.
        if (wave == 11)
        {
            StartCoroutine(Win());
        } else
        {

            killsRequired = Mathf.Min(wave, 10);
            // Speed rises by one unit per wave: with initialSpeed 2, wave 1 runs at 3 and wave 10
            // at 12.
            roundSpeed = wave + initialSpeed;
            TextManager.Instance.objectiveTextObject.SetActive(false);
            // killsPerRound still holds the previous round's count here; it is reset only after
            // the clock is shown.
            if (killsPerRound == 10)
            {
                TextManager.Instance.Display("Perfect!", 2, false);
                yield return new WaitForSeconds(2.2f);
            }

            string time;
            if (wave <= 4)
            {
                // wave + 8 is added as integers before the text is joined. The clock starts at 9
                // pm, so waves 1 to 4 show 9 to 12 pm, and waves 5 to 10 show 1 to 6 am.
                time = wave + 8 + ":00 pm";
            }
            else
            {
                time = (wave - 4) + ":00 am";
            }
            TextManager.Instance.Display(time, 3, true);
            yield return new WaitForSeconds(3);
            killsPerRound = 0;
            UiManager.Instance.ResetSheepIcons();
            if (killsRequired == 10)
            {
                TextManager.Instance.updateObjective("Shoot ALL sheep to stay awake");
            }
            else
            {
                TextManager.Instance.updateObjective("Shoot " + killsRequired + " sheep to stay awake");
            }
            StartCoroutine(Spawn());
        }
    }

    IEnumerator GameOver()
    {
        AudioManager.instance.Play("GameOver");
        TextManager.Instance.objectiveTextObject.SetActive(false);
        TextManager.Instance.Display("Game Over", 3, true);
        yield return new WaitForSeconds(3.2f);
        TextManager.Instance.Display("Nice Try!", 2, false);
        yield return new WaitForSeconds(3);
        // Reloading the active scene restarts the game from wave 1.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    IEnumerator Win()
    {
        TextManager.Instance.updateObjective("You just deprived yourself of a basic human need");
        TextManager.Instance.Display("You Win", 5, true);
        yield return new WaitForSeconds(5.2f);
        TextManager.Instance.updateObjective("After all, who needs sleeping when you can play a duck hunt clone all night?");
        TextManager.Instance.Display("Great Job!", 5, false);
        yield return new WaitForSeconds(5.2f);
        TextManager.Instance.updateObjective("Seriously get some sleep");
        // An infinite duration keeps the final message on screen for as long as the scene runs.
        TextManager.Instance.Display("Thanks for playing!", Mathf.Infinity, false);
    }
}
