/*
 * Start and Update have empty bodies, so this component does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIDragger : MonoBehaviour {

	void Start () {
		
	}
	
	void Update () {
		
	}

}
