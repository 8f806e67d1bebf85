/*
 * JSON model of the tournament reply, read with Newtonsoft.Json. It holds the player's own entry
 * with its place, the two neighbouring entries and the top list.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace RC {
    public class HalloweenTournament {
        [JsonProperty(PropertyName = "position_my")]
        public PositionExt Position_My;

        [JsonProperty(PropertyName = "position_up")]
        public NameResult Position_Up;

        [JsonProperty(PropertyName = "position_down")]
        public NameResult Position_Down;

        [JsonProperty(PropertyName = "top")]
        public List<NameResult> Leaders = new List<NameResult>();

        public class PositionExt {
            [JsonProperty(PropertyName = "position")]
            public int Position;
            [JsonProperty(PropertyName = "name")]
            public string Name;
            [JsonProperty(PropertyName = "result")]
            public int Result;
        }

        public class NameResult {
            [JsonProperty(PropertyName = "name")]
            public string Name;
            [JsonProperty(PropertyName = "result")]
            public int Result;
        }
    }
}
