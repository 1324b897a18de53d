using System.Collections;
using UnityEngine;

/// <summary>
/// Runs coroutines for classes that are not components, on one hidden runner object kept across
/// scene loads. The runner is made again if it was destroyed.
/// </summary>
public static class CoroutineTools
{
    private static Runner _runner;

    public static Coroutine StartCoroutine(IEnumerator routine)
    {
        if (_runner == null)
        {
            GameObject runnerObject = new GameObject("CoroutineTools");
            Object.DontDestroyOnLoad(runnerObject);
            _runner = runnerObject.AddComponent<Runner>();
        }
        return _runner.StartCoroutine(routine);
    }

    private class Runner : MonoBehaviour
    {
    }
}
