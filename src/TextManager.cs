/*
 * Shows timed banner messages in a text box, optionally blinking, plus a separate objective line
 * that stays until it is hidden. Init caches both text components from textBox and
 * objectiveTextObject.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class TextManager : MonoSingleton<TextManager>
{
    public GameObject textBox;
    
    TextMeshProUGUI  mainText;

    public GameObject objectiveTextObject;
    TextMeshProUGUI objectiveText;


    public override void Init()
    {
        mainText = textBox.GetComponentInChildren<TextMeshProUGUI>();
        if (mainText == null)
        {
            Debug.Log("No reference to main text");
        }

        objectiveText = objectiveTextObject.GetComponent<TextMeshProUGUI>();
    }

    public void Display(string message, float amountOfTime, bool flicker)
    {
        StartCoroutine(DisplayRoutine(message, amountOfTime, flicker));
    }

    IEnumerator DisplayRoutine(string message, float amountOfTime, bool flicker)
    {
        textBox.SetActive(false);
        var startTime = Time.time;
        mainText.text = message;
        // With flicker, the box toggles every half second, so a 3 second message shows and hides
        // about three times. Without flicker, the box is re-enabled every frame.
        while (Time.time - startTime < amountOfTime)
        {
            if (flicker)
            {
                textBox.SetActive(!textBox.activeInHierarchy);
                yield return new WaitForSeconds(.5f);
            } else
            {
                textBox.SetActive(true);
                yield return null;
            }
        }
        // When time runs out the box is hidden, whatever the flicker state.
        textBox.SetActive(false);
    }

    public void updateObjective(string objective)
    {
        objectiveTextObject.SetActive(true);
        objectiveText.text = objective;
    }
}
