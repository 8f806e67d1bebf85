using System;

namespace TORDATOR
{
    /// <summary>
    /// What a plane generator reads and writes about its row of planes: held by PreGenerationInfo
    /// before the planes exist and by the ScrollManager afterwards.
    /// </summary>
    public interface GenerationData
    {
        int NumberOfPlanes { get; set; }
        float VisibleAreaLength { get; set; }
        void SaveScrollPosition(float scrollPosition, Action<float> setter);
    }
}
