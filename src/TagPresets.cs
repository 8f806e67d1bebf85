// Tag names set on scene objects and compared by the code.
public static class TagPresets
{
    public const string BrokenObject = "BrokenObject";
    public const string Cabin = "Cabin";
    public const string Hero = "Hero";
    public const string Snow = "Snow";
    public const string SoundActive = "SoundActive";
    public const string SoundFree = "SoundFree";
}
