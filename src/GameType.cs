/// <summary>
/// The game variant. The first three stay in step with RopeSwingGame.versionNames.
/// </summary>
public enum GameType
{
    GAME_NORMAL,
    GAME_PORTALS_BASE,
    GAME_PORTALS_FORTUNE,
    GAME_TIP_TAP,
    GAME_EASEL
}
