/*
 * On click, forwards the press to the join view controller.
 */
using UnityEngine;

public class ButtonJoin : MonoBehaviour
{
   void OnClick ()
   {
      JoinViewController.instance.ClickedButton();
   }
}
