/// <summary>
/// Simple: one sub-key/value pair; Composite: two or more (see ConfigParametr).
/// </summary>
public enum ConfigParametrType
{
    Simple,
    Composite
}
