/*
 * On click, tells the main view controller to start play.
 */
using UnityEngine;

public class ButtonMainViewPlay : MonoBehaviour
{
	void OnClick ()
   {
      MainViewController.instance.Play();
	}
}
