using System.Collections.Generic;

namespace RC.Fx
{
    /// <summary>
    /// Sprite ids of the bang effect (BangFX) for each kind of event; BangFX shows one of them at random.
    /// </summary>
    public static class FxConfig
    {
        public enum EffectType { HeadKick, GapConnection, BrokePart, Bomb }

        public static Dictionary<EffectType, List<int>> VisualEffect = new Dictionary<EffectType, List<int>>
        {
            { EffectType.HeadKick, new List<int> { 0, 1 } },
            { EffectType.GapConnection, new List<int> { 2, 3 } },
            { EffectType.BrokePart, new List<int> { 4, 5, 6 } },
            { EffectType.Bomb, new List<int> { 7, 8 } },
        };
    }
}
