/*
 * On click, logs that Facebook connect was skipped and closes its view.
 */
using UnityEngine;

public class ButtonFacebookX : MonoBehaviour
{
   void OnClick()
   {
      AnalyticsManager.logEvent("Facebook Connect skipped");
      FacebookViewController.instance.Close();
   }
}
