/*
 * Stops the device screen from sleeping, set once when this object wakes.
 */
using UnityEngine;

public class NeverSleep : MonoBehaviour {

	void Awake ()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}
}
