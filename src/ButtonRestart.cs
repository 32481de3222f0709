/*
 * On click, cheers, then exits if the player skier is still at frame zero, otherwise restarts.
 */
using UnityEngine;

public class ButtonRestart : MonoBehaviour
{
	void OnClick ()
   {
      SoundManager.instance.Cheer();

      if(GameScript.instance.skierPlayer.frame == 0)
      {
         IngameViewController.instance.Exit();
      }
      else
      {
         IngameViewController.instance.Restart();
      }
	}
}
