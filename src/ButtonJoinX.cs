/*
 * On click, logs a skipped-login event and closes the join view.
 */
using UnityEngine;

public class ButtonJoinX : MonoBehaviour
{
   void OnClick()
   {
      AnalyticsManager.logEvent("Valroza login skipped");
      JoinViewController.instance.Close();
   }
}
