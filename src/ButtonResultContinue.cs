/*
 * On click, tells the result view controller to continue.
 */
using UnityEngine;

public class ButtonResultContinue : MonoBehaviour
{
   void OnClick()
   {
      ResultViewController.instance.Continue();
   }
}
