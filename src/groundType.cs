/// <summary>
/// How a platform behaves once it has been landed on.
/// </summary>
public enum groundType
{
    NORMAL, FALLING, TIPPING
}
