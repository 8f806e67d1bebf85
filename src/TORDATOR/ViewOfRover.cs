/*
 * Draws a small picture of a rover from a 5 by 10 grid of parts, given either as a grid string or
 * as a grid of part infos. Each cell becomes a pooled sprite whose sprite id is the part type
 * number, placed by row and column and rotated about z. The first cabin also positions the hero
 * figure.
 */
using RC;
using UnityEngine;

namespace TORDATOR
{
    public class ViewOfRover : MonoBehaviour
    {
        [SerializeField]
        private tk2dSprite pref;
        [SerializeField]
        private Hero hero;

        /// <summary>
        /// Created on first use from pref.
        /// </summary>
        private Pool<tk2dSprite> allPartsIconsCache;
        [SerializeField]
        private Vector3 offset = new Vector3(0.1f, 0.1f, 0.1f);

        private Pool<tk2dSprite> allPartsIcons
        {
            get
            {
                if (allPartsIconsCache == null)
                {
                    allPartsIconsCache = new Pool<tk2dSprite>(pref);
                }
                return allPartsIconsCache;
            }
        }

        public void BuildView(string zoneString)
        {
            // Rows are separated by '#', cells by '|', and each cell holds type and rotation
            // separated by ':', e.g. "2:90" gives type value 2 and 90 degrees. At least 5 rows of
            // 10 cells each are required; any beyond that are ignored.
            string[] line = zoneString.Split('#');
            System.Collections.Generic.List<string> zone = new System.Collections.Generic.List<string>(line);
            BuildView(zone);
        }

        public void BuildView(System.Collections.Generic.List<string> loadZone)
        {
            // The pool count is reset before placing parts. cabinCreated limits the hero to the
            // first cabin found, scanning rows in order.
            allPartsIcons.Count = 0;
            bool cabinCreated = false;
            for (int i = 0; i < 5; i++)
            {
                string[] line = loadZone[i].Split('|');
                for (int j = 0; j < 10; j++)
                {
                    string[] part = line[j].Split(':');
                    CoreDataShop.PartType type = (CoreDataShop.PartType)(System.Convert.ToInt32(part[0]));
                    // Rotation is parsed as a double and truncated, so "45.9" becomes 45.
                    int rotation = (int)(System.Convert.ToDouble(part[1]));

                    setPart(i, j, type, rotation, ref cabinCreated);
                }
            }
        }

        public void BuildView(CoreData.CarConstructor.PartShortInfo[,] rover)
        {
            allPartsIcons.Count = 0;
            bool cabinCreated = false;
            for (int i = 0; i < 5; i++)
            {
                for (int j = 0; j < 10; j++)
                {
                    CoreData.CarConstructor.PartShortInfo part = rover[i, j];
                    CoreDataShop.PartType type = part.ObjectType;
                    int rotation = (int)part.RotatePosition;
                    setPart(i, j, type, rotation, ref cabinCreated);
                }
            }
        }

        private void setPart(int i, int j, CoreDataShop.PartType type, int rotation, ref bool cabinCreated)
        {
            // None and Locked cells get no sprite, and any cabin after the first is skipped
            // entirely.
            if (type == CoreDataShop.PartType.None || type == CoreDataShop.PartType.Locked || (type == CoreDataShop.PartType.cabin && cabinCreated))
            {
                return;
            }
            // Column maps to x and row to y, e.g. with the default offset 0.1, row 2 column 3 sits
            // at (0.3, 0.2, 0.1). A cabin moves by half an offset to (0.35, 0.25, 0.15), and the
            // hero is placed there too.
            Vector3 pos = new Vector3(j * offset.x, i * offset.y, offset.z);
            tk2dSprite sprite = allPartsIcons.GetNew();
            setSprite(sprite, (int)type);
            if (type == CoreDataShop.PartType.cabin)
            {
                hero.gameObject.SetActive(true);
                hero.SetCocpotSprite(sprite);
                hero.UpdateSprite();
                cabinCreated = true;
                pos = pos + offset * 0.5f;
                hero.transform.localPosition = pos;
            }
            sprite.transform.localPosition = pos;
            sprite.transform.rotation = Quaternion.Euler(new Vector3(0, 0, rotation));
        }

        /// <summary>
        /// A type whose id has no sprite in the collection is hidden, though setPart still
        /// positions and rotates it.
        /// </summary>
        void setSprite(tk2dSprite sprite, int spriteId)
        {
            if (sprite.Collection.IsValidSpriteId(spriteId))
            {
                sprite.gameObject.SetActive(true);
                sprite.SetSprite(spriteId);
            }
            else
            {
                sprite.gameObject.SetActive(false);
            }
        }
    }
}
