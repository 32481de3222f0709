/*
 * On click, tells the highscore view controller to continue.
 */
using UnityEngine;

public class ButtonHighscoreContinue : MonoBehaviour
{
   void OnClick()
   {
      HighscoreViewController.instance.Continue();
   }
}
