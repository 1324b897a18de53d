using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Calls its subscribers once a frame, for classes that are not components. It lives on a hidden
/// object kept across scene loads; subscriptions end with that object.
/// </summary>
public class UpdateCaller : MonoBehaviour
{
    private static UpdateCaller _instance;

    private readonly List<System.Action> _subscribers = new List<System.Action>();

    /// <summary>
    /// A callback already subscribed is not added twice.
    /// </summary>
    public static void SubscriveToUpdate(System.Action callback)
    {
        if (_instance == null)
        {
            GameObject callerObject = new GameObject("UpdateCaller");
            DontDestroyOnLoad(callerObject);
            _instance = callerObject.AddComponent<UpdateCaller>();
        }
        if (!_instance._subscribers.Contains(callback))
        {
            _instance._subscribers.Add(callback);
        }
    }

    public static void UnSubscriveToUpdate(System.Action callback)
    {
        if (_instance == null)
        {
            return;
        }
        _instance._subscribers.Remove(callback);
    }

    private void Update()
    {
        // A copy, so subscribers may subscribe or unsubscribe while being called; one removed
        // during this frame is not called any more.
        foreach (System.Action subscriber in _subscribers.ToArray())
        {
            if (_subscribers.Contains(subscriber))
            {
                subscriber();
            }
        }
    }
}
