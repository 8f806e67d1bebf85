/*
 * Holds one in-game event: the day it became active, how long it lasts, a description code, a
 * banner sprite id, its type and its target, plus at most one list of the things it applies to
 * (equipment, part types, part categories or plane categories). Each single-item constructor wraps
 * its argument in a one-element list and passes it to the matching list constructor. Each list
 * constructor first calls the base constructor and then stores its list. The other three lists
 * stay null. HasPart and HasCategory only read the list that the chosen constructor filled.
 */
using RC.UI;
using RC.DataItem;
using System;
using System.Collections.Generic;

namespace RC.DataItem
{
    public class GameEvent
    {
        private int dayActivated;//день, коли активувалася
        private TimeSpan duration;//тривалість
        private string descriptionCode;//опис
        private int spriteBannerID;//посилання на фон
        private EventType eventType;
        private EventTarget eventTarget;
        /// <summary>
        /// Each constructor sets at most one of these four lists, and the rest remain null, so
        /// readers must check the list that matches the event's target before using it.
        /// </summary>
        private List< EquipmentData> equipments;
        private List<CoreDataShop.PartType> parts;
        private List<CoreDataShop.PartCategory> partCategoryes;
        private List<PlaneGetEquipment.PlaneCategory> planeCategoryes;

        public GameEvent(int dayActivated, TimeSpan duration, string descriptionCode, int spriteBannerID, 
            EventType eventType, EventTarget eventTarget)
        {
            this.dayActivated = dayActivated;
            this.duration = duration;
            this.descriptionCode = descriptionCode;
            this.spriteBannerID = spriteBannerID;
            this.eventType = eventType;
            this.eventTarget = eventTarget;
        }
        
        /// <summary>
        /// The caller's list is stored by reference and not copied, so later changes the caller
        /// makes to it are seen through Equipments.
        /// </summary>
        public GameEvent(int dayActivated, TimeSpan duration, string description, int spriteBannerID,
            EventType eventType, EventTarget eventTarget, List<EquipmentData> equipments)
            : this(dayActivated, duration, description, spriteBannerID, eventType, eventTarget)
        {
            this.equipments = equipments;
        }

        public GameEvent(int dayActivated, TimeSpan duration, string description, int spriteBannerID,
            EventType eventType, EventTarget eventTarget, List<CoreDataShop.PartCategory> partCategoryes)
            : this(dayActivated, duration, description, spriteBannerID, eventType, eventTarget)
        {
            this.partCategoryes = partCategoryes;
        }

        public GameEvent(int dayActivated, TimeSpan duration, string description, int spriteBannerID,
            EventType eventType, EventTarget eventTarget, List<PlaneGetEquipment.PlaneCategory> planeCategoryes)
            : this(dayActivated, duration, description, spriteBannerID, eventType, eventTarget)
        {
            this.planeCategoryes = planeCategoryes;
        }

        public GameEvent(int dayActivated, TimeSpan duration, string description, int spriteBannerID,
            EventType eventType, EventTarget eventTarget, List<CoreDataShop.PartType> parts)
            : this(dayActivated, duration, description, spriteBannerID, eventType, eventTarget)
        {
            this.parts = parts;
        }

        /// <summary>
        /// Wraps the single item, so an event built with one EquipmentData e exposes Equipments as
        /// a list holding just e, the same as passing a one-element list.
        /// </summary>
        public GameEvent(int dayActivated, TimeSpan duration, string description, int spriteBannerID,
            EventType eventType, EventTarget eventTarget, EquipmentData equipmens)
            : this(dayActivated, duration, description, spriteBannerID, eventType, eventTarget, new List<EquipmentData>() { equipmens })
        { }

        public GameEvent(int dayActivated, TimeSpan duration, string description, int spriteBannerID,
            EventType eventType, EventTarget eventTarget, CoreDataShop.PartCategory partCategory)
            : this(dayActivated, duration, description, spriteBannerID, eventType, eventTarget, new List<CoreDataShop.PartCategory>() { partCategory })
        { }

        public GameEvent(int dayActivated, TimeSpan duration, string description, int spriteBannerID,
            EventType eventType, EventTarget eventTarget, PlaneGetEquipment.PlaneCategory planeCategory)
            : this(dayActivated, duration, description, spriteBannerID, eventType, eventTarget, new List<PlaneGetEquipment.PlaneCategory>() { planeCategory })
        { }

        /// <summary>
        /// With this overload, HasPart(p) returns true for the part p it was built with and false
        /// for every other part type.
        /// </summary>
        public GameEvent(int dayActivated, TimeSpan duration, string description, int spriteBannerID,
            EventType eventType, EventTarget eventTarget, CoreDataShop.PartType part)
            : this(dayActivated, duration, description, spriteBannerID, eventType, eventTarget, new List<CoreDataShop.PartType>() { part })
        { }

        public int DayActivated
        {
            get { return dayActivated; }
        }

        public TimeSpan Duration
        {
            get { return duration; }
        }

        public string DescriptionCode
        {
            get { return descriptionCode; }
        }

        public int SpriteBannerID
        {
            get { return spriteBannerID; }
        }

        public EventType CurrentEventType
        {
            get { return eventType; }
        }

        public EventTarget CurrentEventTarget
        {
            get { return eventTarget; }
        }

        /// <summary>
        /// Like every list getter here, it returns the stored list reference itself, so callers can
        /// change the event's contents through it.
        /// </summary>
        public List<EquipmentData> Equipments
        {
            get { return equipments; }
        }

        public List<CoreDataShop.PartType> Parts
        {
            get  {   return parts; }
        }

        public List<CoreDataShop.PartCategory> PartCategoryes
        {
            get { return partCategoryes; }
        }
        public List<PlaneGetEquipment.PlaneCategory> PlaneCategoryes
        {
            get { return planeCategoryes; }
        }
        /// <summary>
        /// Scans linearly and returns true at the first equal entry, and false for an empty list.
        /// It needs parts to be non-null, which holds only when the event was built with a PartType
        /// or PartType-list constructor.
        /// </summary>
        public bool HasPart(CoreDataShop.PartType partType)
        {
            for (int i = 0; i < parts.Count; i++)
            {
                if(parts[i] == partType)
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Works the same way as HasPart, but needs planeCategoryes to have been set through a
        /// PlaneCategory constructor. For any other kind of event the loop hits a null list.
        /// </summary>
        public bool HasCategory(PlaneGetEquipment.PlaneCategory planeCategory)
        {
            for (int i = 0; i < planeCategoryes.Count; i++)
            {
                if (planeCategoryes[i] == planeCategory)
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Ціль події
        /// </summary>
        public enum EventTarget
        {
            None = 0,
            Ad,//переглядання реклами
            Location,//локацыя
            LevelEnd,
            PlaneCategory,
            Roulette,//рулетка
            Daily,
            Loots,
            Upgrade//прокачка
        }

        /// <summary>
        /// None is 0, DoubleCount is 1 and Discount25 is 2, by declaration order.
        /// </summary>
        public enum EventType
        {
            None = 0,
            DoubleCount,//подвійна кількість
            Discount25,//знижка 25%

        }
    }
}
