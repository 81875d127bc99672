/*
 * Looks up display text by key in one static English table that every instance shares. The task
 * keys are the TASK_ names GameScene derives from the challenge type names.
 */
using System.Collections.Generic;

/// <summary>
/// The game's texts, in English. Task texts hold XXX where the task's target goes.
/// </summary>
public class LocalizationManager : BaseGameManager<LocalizationManager>
{
    private static readonly Dictionary<string, string> english = new Dictionary<string, string>
    {
        { "BEST_SCORE", "BEST" },
        { "TASK_CIRCLES", "Break XXX rings" },
        { "TASK_CIRCLES_IN_ROW", "Break XXX rings in a row" },
        { "TASK_CIRCLES_GREEN", "Break XXX green rings" },
        { "TASK_CIRCLES_GREEN_IN_ROW", "Break XXX green rings in a row" },
        { "TASK_ZONE", "Reach zone XXX in one run" },
        { "TASK_SCORE", "Score XXX points in total" },
        { "TASK_SCORE_ONE_SESSION", "Score XXX points in one run" },
        { "TASK_GAME_START", "Play XXX games" },
        { "TASK_SCORE_SECOND_CHANCE", "Score XXX points after second chances" },
        { "TASK_SECOND_CHANCE_COUNT", "Take XXX second chances" },
        { "TASK_SKINS", "Unlock XXX balls" }
    };

    public string GetString(string key)
    {
        string text;
        // A missing key comes back unchanged, so GetString("TASK_FOO") gives "TASK_FOO" rather
        // than null or an exception.
        return english.TryGetValue(key, out text) ? text : key;
    }
}
