/// <summary>
/// The enemies the levels hold.
/// </summary>
public static class Enemies
{
    public const int Layer = 10;
}
