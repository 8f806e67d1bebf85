/*
 * Developer panel that lists trophies by their Position order and can mark the selected one
 * complete, granting its parts and equips. The list holds only trophies that can still be
 * provided: on each redraw a trophy whose state is COMPLETE or EMPTY is dropped and the next one
 * is checked in its place. prev and next wrap around the list, and an empty list shows
 * "[Nothing]". The list is rebuilt from CoreDataShop on every OnEnable, so trophies dropped
 * earlier are checked again.
 */
namespace RC.UI
{
    using RC.DataItem;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    [Serializable]
    class TrophyProvider
    {
        [SerializeField] private SimpleBtn    idPrevButton;
        [SerializeField] private SimpleBtn    idNextButton;
        [SerializeField] private tk2dTextMesh trophyIDText;
        [SerializeField] private SimpleBtn    provideButton;

        private string            currentTrophyID;
        private int               currentTrophyIdIndex;
        private List<int>         trophiesId = new List<int>();

        public void OnEnable()
        {
            trophiesId = new List<int>();
            // Holds trophy keys, not names, ordered by each trophy's Position value.
            foreach (var pair in CoreDataShop.AllTrophies.OrderBy(key=>key.Value.Position))
            {
                trophiesId.Add(pair.Key);
            }

            idPrevButton.OnButtonClick += prev;
            idNextButton.OnButtonClick += next;
            provideButton.OnButtonClick += provide;
            updateData();
        }

        public void OnDisable()
        {
            idPrevButton.OnButtonClick -= prev;
            idNextButton.OnButtonClick -= next;
            provideButton.OnButtonClick -= provide;
        }

        private void updateData()
        {
            if (trophiesId.Count == 0)
            {
                currentTrophyIdIndex = 0;
                currentTrophyID = null;
            }
            else
            {
                // Wraps in both directions: with 3 ids, an index of 3 becomes 0, and -1 stays -1
                // after the remainder and then becomes 2.
                currentTrophyIdIndex %= trophiesId.Count;

                if (currentTrophyIdIndex < 0)
                {
                    currentTrophyIdIndex += trophiesId.Count;
                }

                // Trophies that are already complete or empty cannot be provided, so they are
                // removed instead of shown.
                if (CoreDataShop.AllTrophies[trophiesId[currentTrophyIdIndex]].State == TrophyData.TrophyState.COMPLETE || CoreDataShop.AllTrophies[trophiesId[currentTrophyIdIndex]].State == TrophyData.TrophyState.EMPTY)
                {
                    // After the removal the same index points at the next trophy, and the
                    // recursive call wraps it if it ran past the end. Each call shortens the list,
                    // so the recursion ends once a valid trophy is found or the list is empty.
                    trophiesId.RemoveAt(currentTrophyIdIndex);
                    updateData();
                    return;
                }

                currentTrophyID = CoreDataShop.AllTrophies[trophiesId[currentTrophyIdIndex]].Name;
            }

            trophyIDText.text = currentTrophyID == null ? "[Nothing]" : currentTrophyID.ToString();
        }
        
        private void provide(object obj = null)
        {
            if (trophiesId.Count == 0)
            {
                return;
            }

            // Marks the trophy complete and grants its parts and equips; the redraw that follows
            // then drops it from the list.
            CoreDataShop.AllTrophies[trophiesId[currentTrophyIdIndex]].SetState(TrophyData.TrophyState.COMPLETE);

            if (CoreDataShop.AllTrophies.ContainsKey(trophiesId[currentTrophyIdIndex]))
            {
                CoreDataShop.AllTrophies[trophiesId[currentTrophyIdIndex]].GetAllPartsAndEquips();
            }
            
            updateData();
        }

        private void prev(object obj = null)
        {
            currentTrophyIdIndex--;
            updateData();
        }

        private void next(object obj = null)
        {
            // Moves the selection forward, and updateData wraps it and skips trophies that cannot
            // be provided.
            currentTrophyIdIndex++;
            updateData();
        }
    }
}
