/*
 * Colors a row of sheep icons, one per finished sheep: green for a kill and red for a miss. All
 * icons turn white again between rounds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UiManager : MonoSingleton<UiManager>
{
    List<Image> sheepIcons = new List<Image>();

    int currentSheepIcon = 0;

    public GameObject sheepCounter;

    public override void Init()
    {
        // Icons fill in the order of sheepCounter's children.
        for (var i = 0; i < sheepCounter.transform.childCount; i++) { 
            sheepIcons.Add(sheepCounter.transform.GetChild(i).GetComponent<Image>());
        }
    }

    public void MissedSheep()
    {
        sheepIcons[currentSheepIcon].color = Color.red;
        // Each result advances one slot, and the index returns to 0 only in ResetSheepIcons.
        currentSheepIcon++;
    }

    public void ShotSheep()
    {
        sheepIcons[currentSheepIcon].color = Color.green;
        currentSheepIcon++;
    }

    public void ResetSheepIcons()
    {
        foreach(var icon in sheepIcons)
        {
            icon.color = Color.white;
        }
        currentSheepIcon = 0;
    }
}
