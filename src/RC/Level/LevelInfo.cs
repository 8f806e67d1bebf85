using System;
using UnityEngine;

namespace RC.Level
{
    // Scene-set description of a planet level: which level, its price, its place in the menu
    // and the parts that may not be used on it.
    [Serializable]
    public class LevelInfo
    {
        [SerializeField]
        public Level.LevelName LevelName;
        [SerializeField]
        public int Cost;
        [SerializeField]
        public int LevelPositionInMenu;
        [SerializeField]
        public CoreDataShop.PartType[] ExcludeParts;
    }
}
