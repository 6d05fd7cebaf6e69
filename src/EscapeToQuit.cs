/*
 * Quits the application on any frame where Escape is pressed.
 */
using UnityEngine;

public class EscapeToQuit : MonoBehaviour {

	void Update () {
        if ( Input.GetKeyDown( KeyCode.Escape ) )
            Application.Quit();
	}
}
