using System;

namespace TORDATOR
{
    /// <summary>
    /// Values a generator sets up before its planes are built; they are handed to the
    /// ScrollManager's initialize call.
    /// </summary>
    public class PreGenerationInfo : GenerationData
    {
        public int numberOfPlanes;
        public float visibleAreaLength;
        public float scrollPosition;
        public Action<float> setter;

        public int NumberOfPlanes
        {
            get { return numberOfPlanes; }
            set { numberOfPlanes = value; }
        }

        public float VisibleAreaLength
        {
            get { return visibleAreaLength; }
            set { visibleAreaLength = value; }
        }

        public void SaveScrollPosition(float scrollPosition, Action<float> setter)
        {
            this.scrollPosition = scrollPosition;
            this.setter = setter;
        }
    }
}
