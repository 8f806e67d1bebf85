/// <summary>
/// The pickup the level scenes hold (coins, batteries, drop boxes, event loot); all behaviour is BaseLoot's,
/// chosen by the serialized loot type.
/// </summary>
public class Loot : BaseLoot
{
}
