/// <summary>
/// State kept across levels. The main menu, which is not part of this source, signs in and sets
/// isLoggedIn.
/// </summary>
public class GameVars
{
    public static bool isLoggedIn;
    public static bool gameDone;
    public static int timesFailed;
}
