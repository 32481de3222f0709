/*
 * On click, registers a guest with gender coded 1 for male or 2 for female, and country code sv or
 * no.
 */
using UnityEngine;

public class ButtonChoosePlayer : MonoBehaviour
{
   public enum Gender {male, female};
   public enum Country {sweden, norway};
   public Gender gender;
   public Country country;

	void OnClick ()
   {
      ServerManager.instance.ClickedRegisterAsGuest(gender == Gender.male ? 1 : 2, country == Country.sweden ? "sv" : "no");
	}
}
