using System.Collections.Generic;
using UnityEngine;
using RC.CarElement;

namespace RC
{
    /// <summary>
    /// Hands out the prefab of each part type. Prefabs are loaded once from Resources "Parts/&lt;PartType name&gt;"
    /// (for example "Parts/wheel_base"); an unknown type gives null.
    /// </summary>
    public class PartManager : MonoBehaviour
    {
        public const string RESOURCES_FOLDER = "Parts/";

        private static readonly Dictionary<CoreDataShop.PartType, Part> prefabs = new Dictionary<CoreDataShop.PartType, Part>();

        public Part GetPartPref(CoreDataShop.PartType type)
        {
            Part part;
            if (prefabs.TryGetValue(type, out part) && part != null)
                return part;

            GameObject prefab = Resources.Load<GameObject>(RESOURCES_FOLDER + type);
            part = prefab != null ? prefab.GetComponent<Part>() : null;
            prefabs[type] = part;
            return part;
        }
    }
}
