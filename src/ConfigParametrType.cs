// Simple: one sub-key/value pair; Composite: two or more (see ConfigParametr).
public enum ConfigParametrType
{
    Simple,
    Composite
}
