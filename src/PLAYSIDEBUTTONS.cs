/// <summary>
/// Side button shown on character select for a skin.
/// </summary>
public enum PLAYSIDEBUTTONS
{
    NONE, BOUNCY, ICY
}
