/// <summary>
/// Unlock tiers; the character select badges follow this order.
/// </summary>
public enum RarityLevel
{
    COMMON, UNCOMMON, RARE, EPIC, NON_UNLOCKABLE, HIDDEN
}
