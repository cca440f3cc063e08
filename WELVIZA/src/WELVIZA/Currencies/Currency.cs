namespace WELVIZA.Currencies
{
    /// <summary>
    /// Kinds of currency the player earns and spends.
    /// </summary>
    public enum Currency
    {
        Coins,
        KnowledgeMagic,
        PlayerExperience
    }
}
