/*
 * On click, opens the localized contest rules page in an Android web view.
 */
using UnityEngine;

public class ButtonRules : MonoBehaviour
{
	void OnClick ()
   {
      EtceteraAndroid.showCustomWebView(Localization.Get("valroza-contest-rules-page"), true, false);
	}
}
