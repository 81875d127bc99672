using UnityEngine;

/// <summary>
/// A game-wide manager: GetInstance returns the one in the scene, or makes one when the scene has none. A scene
/// reload destroys it with the scene, so the next call finds the new scene's manager, which reads PlayerPrefs afresh.
/// </summary>
public class BaseGameManager<T> : MonoBehaviour where T : BaseGameManager<T>
{
    private static T gameInstance;

    public static T GetInstance()
    {
        if (gameInstance == null)
        {
            gameInstance = FindObjectOfType<T>();
            if (gameInstance == null)
            {
                gameInstance = new GameObject(typeof(T).Name).AddComponent<T>();
            }
        }
        return gameInstance;
    }
}
