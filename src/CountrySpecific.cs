/*
 * On a Norwegian system only objects tagged Norwegian stay active; elsewhere only objects tagged
 * otherwise stay.
 */
using UnityEngine;

public class CountrySpecific : MonoBehaviour {

	public SystemLanguage language;

	void Awake () {
		if (Application.systemLanguage == SystemLanguage.Norwegian) {
			gameObject.SetActive(language == SystemLanguage.Norwegian);
		} else {
			gameObject.SetActive(language != SystemLanguage.Norwegian);
		}
	}

}
