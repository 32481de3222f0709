using UnityEngine;

/// <summary>
/// One of the tutorial's overlays (press, release, pump). TutorialViewController calls Show while the
/// skier is inside the overlay's zone.
/// </summary>
public class TutorialScreen : MonoBehaviour
{
	public void Show()
	{
		gameObject.SetActive(true);
	}
}
