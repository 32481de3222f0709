/*
 * Shows Swedish and Norwegian totals fetched from the server as labels and as two flags sharing a
 * 400-pixel width; AddByOne bumps a total locally with a scale pulse.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CountryScoreController : MonoBehaviour {

	public static CountryScoreController instance;
	public Animator animator;
	public UISprite swedishFlag;
	public UISprite norwegianFlag;
	public UILabel swedishScore;
	public UILabel norwegianScore;
	public TweenScale scaleSwe;
	public TweenScale scaleNor;
	
	int scoreSwe;
	int scoreNor;

	static Dictionary<string, int> cg;

	void Awake () {
		instance = this;
		animator.SetBool("hide", true);
	}

	void OnEnable () {
		// Labels stay blank and flags equal until the server answer arrives.
		swedishScore.text = string.Empty;
		norwegianScore.text = string.Empty;
		swedishFlag.width = 200;
		norwegianFlag.width = 200;
		StartCoroutine(GetCountryScoresCR());
	}

	public IEnumerator GetCountryScoresCR () {
		yield return null;
		GetCountryStatsResponse response = null;
		yield return StartCoroutine(ServerManager.instance.GetCountryStatsCR((value) => { response = value; }));
		scoreSwe = response.sv;
		scoreNor = response.no;
		UpdateUI();
	}

	public void AddByOne (string country) {
		// Codes other than "sv" and "no" change no score but still refresh the labels.
		switch (country) {
			case "sv":
				scoreSwe++;
				scaleSwe.enabled = true;
				scaleSwe.ResetToBeginning();
				scaleSwe.Play();
				break;
			case "no":
				scoreNor++;
				scaleNor.enabled = true;
				scaleNor.ResetToBeginning();
				scaleNor.Play();
				break;
		}
		UpdateUI();
	}

	public void UpdateUI () {
		swedishScore.text = scoreSwe.ToString();
		norwegianScore.text = scoreNor.ToString();
		float total = (float)scoreSwe + scoreNor;
		// Width follows the Swedish share, e.g. 30 to 10 gives 300 and 100; with no scores both
		// get 200.
		swedishFlag.width = total > 0f ? Mathf.RoundToInt(400f * (scoreSwe / total)) : 200;
		// Taking the remainder keeps the two widths summing to exactly 400 despite rounding.
		norwegianFlag.width = 400 - swedishFlag.width;
	}
}
