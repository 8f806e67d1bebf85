namespace RC.Currency
{
    // The game's currencies. The name is part of the save key ("Currency_" + type), so members
    // must not be renamed.
    public enum CurrencyType
    {
        COINS = 0,
        TOKENS,
        CANDY
    }
}
