/*
 * Fills a statistics splash with current numbers and then opens it. setContent sums the race
 * counters over every entry of CoreData.AllLevel, counts purchased equipment ids by pack category
 * and reads the Moon mode's daily challenge data. It turns these into localised name and value
 * pairs, writing names into one text mesh and values into another, one pair per line. The close
 * handler is attached while the object is enabled and detached when it is disabled.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace RC.UI
{
    /// <summary>
    /// The player's statistics: game time, the race totals summed over all levels, the rover and
    /// shop counts and the daily-challenge results. Names and values are two aligned columns.
    /// </summary>
    public class SplashStatistics : SplashBase
    {
        [SerializeField]
        private tk2dTextMesh namesText;
        [SerializeField]
        private tk2dTextMesh valuesText;
        [SerializeField]
        private SimpleBtn closeButton;

        protected override void OnEnable()
        {
            base.OnEnable();
            // Paired with the removal in OnDisable, so each enable adds the handler only once.
            closeButton.OnButtonClick += closeButtonClick;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            closeButton.OnButtonClick -= closeButtonClick;
        }

        public void OpenAndSetContent()
        {
            // Content is set before OpenSplash, so the splash opens showing the current numbers
            // rather than those of an earlier opening.
            setContent();
            OpenSplash();
        }

        private void closeButtonClick(object sender)
        {
            CloseSplash();
        }

        private void setContent()
        {
            // Every counter starts at zero, so with no levels loaded each race row shows zero.
            int raceStarts = 0, finishes = 0, energyFails = 0, pilotFails = 0, breakdowns = 0, coins = 0, jerrycans = 0, skullFrames = 0;
            float flyTime = 0, distance = 0;
            foreach (LevelData level in CoreData.AllLevel.Values)
            {
                raceStarts += level.TotalRaceStarts;
                finishes += level.TotalFinishLevelCount;
                energyFails += level.TotalDeathsByGazoline;
                pilotFails += level.TotalDeathsByPilotDown;
                breakdowns += level.TotalPartsWereBrake;
                coins += level.TotalCoinsCollected;
                jerrycans += level.TotalJerrycansCollected;
                skullFrames += level.TotalDeliveredSkullFrame;
                flyTime += level.TotalFlyTime;
                // Distance stays a float while summing and is cut to whole metres only when shown:
                // 1234.9 becomes 1234 followed by the m suffix.
                distance += level.TotalDistanceTravelled;
            }

            int clothes = 0, cockpits = 0;
            foreach (int id in CoreDataShop.ListPurchasedEquipmentId)
            {
                // Purchased ids without a category entry are skipped and counted nowhere; any
                // category other than cockpit counts as clothes.
                if (!CoreDataShop.AllEquipComplectCategory.ContainsKey(id))
                    continue;
                if (CoreDataShop.AllEquipComplectCategory[id] == CoreDataShop.EquipmentPackType.cockpit)
                    cockpits++;
                else
                    clothes++;
            }

            // The completed count is read from this object in every case, while fails and the
            // hardest index are shown only when some try count is above zero; otherwise 0 and a
            // dash are shown.
            ChallengeData daily = CoreData.GameModes.Moon.ChallengeData;
            // The hardest challenge is the one with the most tries; with no tries there is none.
            bool anyTry = ChallengeData.TotalCountOfTry != null && Array.Exists(ChallengeData.TotalCountOfTry, count => count > 0);

            // List order is display order; header rows open a section and carry an empty value,
            // which becomes a blank line in the values column so both columns keep the same line
            // count.
            List<KeyValuePair<string, string>> rows = new List<KeyValuePair<string, string>>
            {
                header(TextPresets.Statistics_Game),
                row(TextPresets.Statistics_Total_gametime, TextFormatter.FormatTimeHhmmss(CoreData.MainData.TotalGameTime)),
                header(TextPresets.Statistics_Total),
                row(TextPresets.Statistics_Races_started, TextFormatter.FormatNumber(raceStarts)),
                row(TextPresets.Statistics_Races_completed, TextFormatter.FormatNumber(finishes)),
                row(TextPresets.Statistics_End_of_energy_fails, TextFormatter.FormatNumber(energyFails)),
                row(TextPresets.Statistics_Pilot_Down_fails, TextFormatter.FormatNumber(pilotFails)),
                row(TextPresets.Statistics_Rover_breakdown_fails, TextFormatter.FormatNumber(breakdowns)),
                row(TextPresets.Statistics_Coins_collected, TextFormatter.FormatNumber(coins)),
                row(TextPresets.Statistics_Energy_collected, TextFormatter.FormatNumber(jerrycans)),
                row(TextPresets.Statistics_Total_airtime, TextFormatter.FormatTimeHhmmss(flyTime)),
                row(TextPresets.Statistics_Total_distance, TextFormatter.FormatNumber((int)distance) + "m"),
                row(TextPresets.Statistics_SkullFrames_delivered, TextFormatter.FormatNumber(skullFrames)),
                header(TextPresets.Statistics_Rover),
                row(TextPresets.Statistics_Different_rovers_built, TextFormatter.FormatNumber(CoreData.MainData.GetCountOfDifferentRovers)),
                row(TextPresets.Statistics_Parts_bought, TextFormatter.FormatNumber(RoverPart.GamePartData.CountOfUserParts)),
                row(TextPresets.Statistics_Upgrades_done, TextFormatter.FormatNumber(RoverPart.GamePartData.CountOfUpgradeParts)),
                row(TextPresets.Statistics_Clothes_obtained, TextFormatter.FormatNumber(clothes)),
                row(TextPresets.Statistics_Cockpits_obtained, TextFormatter.FormatNumber(cockpits)),
                header(TextPresets.Statistics_Daily_challenges),
                row(TextPresets.Statistics_Completed, TextFormatter.FormatNumber(daily.CompletedCount)),
                row(TextPresets.Statistics_Fails, TextFormatter.FormatNumber(anyTry ? daily.FailsOnDaily : 0)),
                row(TextPresets.Statistics_The_hardest_challenge, anyTry ? ChallengeData.HardestDailyIndex.ToString() : "-"),
            };

            StringBuilder names = new StringBuilder();
            StringBuilder values = new StringBuilder();
            // Each row appends exactly one line to both builders, so line n of the names sits
            // beside line n of the values.
            foreach (KeyValuePair<string, string> line in rows)
            {
                names.Append(line.Key).Append('\n');
                values.Append(line.Value).Append('\n');
            }
            // TrimEnd drops the newline left by the last row so no empty line follows it; Commit
            // applies the new text to the mesh.
            namesText.text = names.ToString().TrimEnd('\n');
            namesText.Commit();
            valuesText.text = values.ToString().TrimEnd('\n');
            valuesText.Commit();
        }

        /// <summary>
        /// Section title row: a localised name and an empty value.
        /// </summary>
        private static KeyValuePair<string, string> header(string key)
        {
            return new KeyValuePair<string, string>(TextPresets.Get(key), string.Empty);
        }

        /// <summary>
        /// Data row: the key is looked up through TextPresets.Get and the value is used as already
        /// formatted.
        /// </summary>
        private static KeyValuePair<string, string> row(string key, string value)
        {
            return new KeyValuePair<string, string>(TextPresets.Get(key), value);
        }
    }
}
