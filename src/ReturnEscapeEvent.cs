/// <summary>
/// Set by Main when Escape or Return was pressed and no dialog button took it.
/// </summary>
public static class ReturnEscapeEvent
{
    public static bool EscapePressed;
    public static bool OkPressed;
}
