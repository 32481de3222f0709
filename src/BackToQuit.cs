using UnityEngine;

public class BackToQuit : MonoBehaviour {

	// Update is called once per frame
	void Update () {
        // Android's back button also arrives as Escape.
        if(Input.GetKeyDown(KeyCode.Escape)){
            // Ignored when running inside the editor.
            Application.Quit();
        }
	
	}
}
