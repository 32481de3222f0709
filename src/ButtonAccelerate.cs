/*
 * Turns mouse button presses and releases, and on touch devices whether any finger is down, into
 * OnPress messages for the linked button.
 */
using UnityEngine;

public class ButtonAccelerate : MonoBehaviour
{
	public UIButton button;
	
	void Awake ()
	{
		
	}

   void Update ()
   {
      if (Input.GetMouseButtonDown(0))
      {
         button.SendMessage("OnPress", true);
      }
      else if (Input.GetMouseButtonUp(0))
      {
         button.SendMessage("OnPress", false);
      }

      if (Input.touchSupported)
      {
         // The touch branch checks the button state first, so OnPress is sent only when the
         // pressed state must change.
         if (button.state == UIButtonColor.State.Normal && Input.touchCount > 0)
         {
            button.SendMessage("OnPress", true);
         }
         else if (button.state == UIButtonColor.State.Pressed && Input.touchCount == 0)
         {
            button.SendMessage("OnPress", false);
         }
      }
   }
}
