/*
 * While enabled, refreshes a versus bar once per second with the user's and opponent's names, best
 * times and avatar sprites, read from ServerManager; disabling stops the repeating call.
 */
using UnityEngine;

public class VsBarController : MonoBehaviour
{
	public UILabel leftName;
	public UILabel rightName;
	public UILabel leftTime;
	public UILabel rightTime;
	public UISprite leftImage;
	public UISprite rightImage;

	void OnEnable()
	{
		InvokeRepeating( "UpdateLabels", 0f, 1f );
	}

	void OnDisable()
	{
		CancelInvoke( "UpdateLabels" );
	}

	void UpdateLabels()
	{
		// The user sits left when the opponent's lane is 0; on the result view the sides swap.
		bool leftIsUser = ServerManager.instance.opponentInfo.lane == 0;
		if( Menus.instance.currentView == Menus.instance.resultView )
		{
			leftIsUser = !leftIsUser; 
		}

		leftName.text = leftIsUser ? ServerManager.instance.userInfo.username : ServerManager.instance.opponentInfo.username;
		rightName.text = !leftIsUser ? ServerManager.instance.userInfo.username : ServerManager.instance.opponentInfo.username;

		// Stored times are divided by 100 before formatting, so 12345 becomes 123.45.
		string userTime = IngameViewController.ConvertTime( ServerManager.instance.userInfo.time / 100f );
		string opponentTime = IngameViewController.ConvertTime( ServerManager.instance.opponentInfo.time / 100f );

		leftTime.text = Localization.Get("PB") + " " + ( leftIsUser ? userTime : opponentTime );
		rightTime.text = Localization.Get("PB") + " " + ( !leftIsUser ? userTime : opponentTime );

		// Only "sv" maps to "swe"; every other code gives "nor", and any gender other than 1 gives
		// "female".
		string userCountry = ServerManager.instance.userInfo.country_code == "sv" ? "swe" : "nor";
		string opponentCountry = ServerManager.instance.opponentInfo.country_code == "sv" ? "swe" : "nor";

		string userGender = ServerManager.instance.userInfo.gender == 1 ? "male" : "female";
		string opponentGender = ServerManager.instance.opponentInfo.gender == 1 ? "male" : "female";

		// Builds names such as "avatar_swe_left_male"; left and right sprites differ only in that
		// side word.
		leftImage.spriteName = leftIsUser ? ( "avatar_" + userCountry + "_left_" + userGender ) : ( "avatar_" + opponentCountry + "_left_" + opponentGender );
		rightImage.spriteName = !leftIsUser ? ( "avatar_" + userCountry + "_right_" + userGender ) : ( "avatar_" + opponentCountry + "_right_" + opponentGender );
	}
}
