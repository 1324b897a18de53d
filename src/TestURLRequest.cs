/*
 * Empty component: Start and Update contain no code.
 */
using UnityEngine;
using UnityEngine.Networking;

public class TestURLRequest : MonoBehaviour
{
	void Start ()
    {
	}
	
	void Update ()
    {
		
	}
}
