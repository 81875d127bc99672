using UnityEngine;

/// <summary>
/// A manager that belongs to one scene: Instance is set when it wakes.
/// </summary>
public class BaseSceneManager<T> : MonoBehaviour where T : BaseSceneManager<T>
{
    public static T Instance;

    protected virtual void Awake()
    {
        Instance = (T)this;
    }
}
