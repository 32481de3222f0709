/*
 * Fills one leaderboard row from a highscore item, showing the score either as a medal count or as
 * a formatted time, depending on isTimes.
 */
using UnityEngine;

public class HighscoreListItem : MonoBehaviour {

	public UISprite avatarImage;
	public UISprite medalImage;
	public UISprite timeImage;
	public UILabel nameLabel;
	public UILabel medalsLabel;
	public UILabel timeLabel;

	public void Init (HighscoreItem item, bool isTimes) {

		// Only sv or no with gender "1" or "2" sets an avatar; any other combination keeps the
		// row's previous sprite.
		if(item.country_code == "sv" && item.gender == "1") {
			avatarImage.spriteName = "avatar_swe_left_male";
		} else if(item.country_code == "sv" && item.gender == "2") {
			avatarImage.spriteName = "avatar_swe_left_female";
		} else if(item.country_code == "no" && item.gender == "1") {
			avatarImage.spriteName = "avatar_nor_left_male";
		} else if(item.country_code == "no" && item.gender == "2") {
			avatarImage.spriteName = "avatar_nor_left_female";
		}

		medalImage.enabled = !isTimes;
		medalsLabel.enabled = !isTimes;
		medalImage.spriteName = "medal_small_" + (item.country_code == "sv" ? "swe" : "nor");
		medalsLabel.text = item.score.ToString();

		timeImage.enabled = isTimes;
		timeLabel.enabled = isTimes;
		// A place above zero is prefixed, so place 3 puts "3. " before the username.
		nameLabel.text = (item.place > 0 ? item.place + ". " : string.Empty) + item.username;
		timeLabel.text = IngameViewController.ConvertTime(item.score);
	}
	
}
