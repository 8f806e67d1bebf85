using System;
using System.Collections.Generic;
using RC.Currency;
using RC.DataItem;
using UnityEngine;

namespace RC.Level
{
    // The level being played: its saved records and statistics (copied from and back to
    // LevelData), and the values of the current run (energy, distance, coins, time points).
    [Serializable]
    public class LevelParam
    {
        public int levelID;
        public bool purchased;
        public float recordMileage;
        public float recordFlightTime;
        public int userLevel;
        public float maxLevelLenght;
        public int countOfTry;
        public bool missionWasComplete;
        public List<double> RecordTimePoint = new List<double>();
        public CoreDataShop.PartType[] ExcludeParts;
        public SpecialEventItem SpecialEvent;

        public int totalRaceStarts;
        public int totalDeathsByGazoline;
        public int totalDeathsByPilotDown;
        public int totalPartsWereBrake;
        public int totalFinishLevelCount;
        public int totalCoinsCollected;
        public int totalJerrycansCollected;
        public float totalFlyTime;
        public float totalDistanceTravelled;
        public int totalDeliveredSkullFrame;

        // Values of the current run; clearLevel resets them.
        public List<double> RealTimePoint = new List<double>();
        public float mileageVector;
        public float altitude;
        public float flightTime;
        public float energyLimit;
        public float energyRealLimit;
        // Share of the level length reached, 0..1; follows mileage.
        public float progress;
        public int Coin;
        public int countOfBox;
        public int countOfRefuel;
        public int CountOfUsingCheckpoint;
        public bool turboIsActivated;
        public bool anyPartWasBroken;
        public bool alreadyActiveVideo;
        public RenderTexture GamePhoto;

        public event EventHandler mileageWasChanged;
        public event EventHandler energyWasChanged;
        // Raised when energy drops to zero.
        public event EventHandler energyIsEmpty;
        public Action RealTimePointWasChanged = () => { };

        private float mileageCache;
        private float energyCache;

        public string levelName
        {
            get { return ((Level.LevelName)levelID).ToString(); }
        }

        public float mileage
        {
            get { return mileageCache; }
            set
            {
                mileageCache = value;
                progress = maxLevelLenght > 0 ? value / maxLevelLenght : 0f;
                if (mileageWasChanged != null) mileageWasChanged(this, EventArgs.Empty);
            }
        }

        // Never below zero.
        public float energy
        {
            get { return energyCache; }
            set
            {
                float old = energyCache;
                energyCache = value < 0f ? 0f : value;
                if (energyCache == old)
                {
                    return;
                }
                if (energyWasChanged != null) energyWasChanged(this, EventArgs.Empty);
                if (energyCache <= 0f && energyIsEmpty != null) energyIsEmpty(this, EventArgs.Empty);
            }
        }

        // Coins picked up or awarded in this level go straight to the wallet; Coin keeps the
        // level's share. Callers log the analytics event themselves.
        public void addCoin(int coins)
        {
            Coin += coins;
            CurrencyManager.AddMoney(coins, CurrencyType.COINS, CurrencyManager.REASON_OF_CHANGE.none);
        }

        public void addCandy(int candy)
        {
            CurrencyManager.AddMoney(candy, CurrencyType.CANDY, CurrencyManager.REASON_OF_CHANGE.none);
        }

        // Resets the values of the run before a restart; records, statistics and the level
        // itself stay. RealTimePoint gets a new list because RecordTimePoint may share the old one.
        public void clearLevel()
        {
            RealTimePoint = new List<double>();
            mileageCache = 0f;
            energyCache = 0f;
            mileageVector = 0f;
            altitude = 0f;
            flightTime = 0f;
            energyLimit = 0f;
            energyRealLimit = 0f;
            progress = 0f;
            Coin = 0;
            countOfBox = 0;
            countOfRefuel = 0;
            CountOfUsingCheckpoint = 0;
            turboIsActivated = false;
            anyPartWasBroken = false;
            alreadyActiveVideo = false;
            GamePhoto = null;
        }
    }
}
