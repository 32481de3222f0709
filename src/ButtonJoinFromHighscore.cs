/*
 * On click, slides the join view in through the shared menus.
 */
using UnityEngine;

public class ButtonJoinFromHighscore : MonoBehaviour
{
   void OnClick ()
   {
      Menus.instance.ShowSlidingLeft(Menus.instance.joinView);
   }
}
