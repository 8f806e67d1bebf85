/*
 * Hides a random subset of Objects on Awake so that VisibleCount stay active. The default seed is
 * the hash of today's date, so the same objects are hidden all day.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class VisibilityManager : MonoBehaviour
{
    [SerializeField]
    protected GameObject[] Objects;

    [SerializeField]
    protected int VisibleCount;

    protected System.Random random;

    protected virtual void Awake()
    {
        random = new System.Random(getSeed());
        hideObjects(getHiddenObjects());
    }

    protected virtual int getSeed()
    {
        return DateTime.Today.GetHashCode();
    }

    protected virtual void hideObjects(List<int> positions)
    {
        foreach (var idx in positions)
        {
            Objects[idx].SetActive(false);
        }
    }

    protected virtual List<int> getHiddenObjects()
    {
        List<int> hiddenObjects = new List<int>();

        List<int> allObjectIndices = Enumerable.Range(0, Objects.Length).ToList();

        // Draws Length - VisibleCount distinct indices by removing each pick; 5 objects with
        // VisibleCount 2 hide 3, and a VisibleCount of at least Length hides nothing.
        for (int i = 0, max = Objects.Length - VisibleCount; i < max; i++)
        {
            int randomIndex = random.Next(0, allObjectIndices.Count);

            hiddenObjects.Add(allObjectIndices[randomIndex]);

            allObjectIndices.RemoveAt(randomIndex);
        }

        return hiddenObjects;
    }
}
