/*
 * On start, hides the shared FaceCanvasImage instance if one exists. Update does nothing.
 */
using UnityEngine;

public class OnboardingStartController : MonoBehaviour {

	void Start () {

        //UI setup
        // hide intro UI 
        if (FaceCanvasImage._instance != null)
        {
            FaceCanvasImage._instance.Hide();
        }

	}
	
	void Update () {
		
	}
}
