/*
 * Empty component: Start and Update contain no code.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
public class SelectLogic : MonoBehaviour {

	void Start () {
		
	}
	
	void Update () {
		
	}
}
