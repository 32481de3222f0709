/*
 * On click, asks the Facebook view controller to start login.
 */
using UnityEngine;

public class ButtonFacebookLogin : MonoBehaviour
{
   void OnClick ()
   {
      Debug.Log("ButtonFacebookLogin->OnClick");
      FacebookViewController.instance.Login();
   }
}
