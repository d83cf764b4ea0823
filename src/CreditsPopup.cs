/*
 * Fills a list of credit rows when the popup is created and closes the popup on request. Awake
 * walks a flat array of string pairs and instantiates one entry prefab per pair under the contents
 * transform, writing the pair into the prefab's two text children. The close handler plays the
 * press sound, asks PopupManager to close the popup and reports the click to UiEventDispatcher.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Popup that displays the game credits.
/// </summary>
public class CreditsPopup : MonoBehaviour
{
	[SerializeField]
	private GameObject mCreditEntryPrefab = null;

	[SerializeField]
	private Transform mContents = null;

	/// <summary>
	/// Read as consecutive pairs, left text then right text, so the length must stay even; a pair
	/// of empty strings yields a row with both texts empty, which shows as a blank gap.
	/// </summary>
	private readonly string[] CREDITS = new string[]
	{
		"Avery Quinlan",			"Game Designer",
		"Blake Thornton",			"Game Designer",
		"Casey Marlowe",			"Lead Programmer",
		"Dana Whitfield",			"Programmer",
		"Emery Caldwell",			"QA",
		"Finley Ashcombe",			"Animator",
		"Gray Holloway",			"Illustrator",
		"Harper Lindqvist",			"UI Designer",
		"Jordan Pembrook",			"UI Designer",
		"Kendall Fairbairn",		"Illustrator",
		"Logan Everly",				"Music and SFX",
		"Morgan Sutcliffe",			"Marketing",
		"Parker Waverly",			"Marketing",
		"Reese Halvorsen",			"Analyst",
		"Rowan Castellan",			"Project Manager",
		"Sawyer Brightwell",		"Producer",
		"",							"",
		"Taylor Oakhurst",			"Group Manager",
		"Skyler Redfern",			"Studio Manager",
		"Jamie Winslow",			"Studio Manager",
		"Quinn Ardmore",			"Supervisor",
		"Riley Stanhope",			"CEO",
		"",							"",
		"Cameron Vale",				"Chief Strategy and M&A Officer",
		"",							"",
		"Drew Kestrel",				"Head of Analytics",
		"",							"",
		"Elliot Harrowgate",		"Art Director",
		"Frankie Moorcroft",		"Art Director",
		"",							"",
		"Hayden Larkspur",			"Head of User Acquisition",
		"",							"",
		"Jesse Pennington",			"User Acquisition",
		"Kai Rosewood",				"User Acquisition",
		"",							"",
		"Lane Ashford",				"Head of Marketing Operation",
		"",							"",
		"Micah Thornbury",			"Product Owner",
		"Noel Birchwood",			"Prototype",
		"",							"",
		"Peyton Glenmore",			"Special Consultant",
		"Robin Carrow",				"Special Consultant",
		"",							"",
		"Sage Westbrook",			"Video Editor",
	};

	public void OnCloseButtonClicked()
	{
		AudioPlayer.Instance.PlaySound(AudioClips.Instance.ButtonPress);
		PopupManager.Instance.ClosePopup();
		UiEventDispatcher.NotifyButtonClick(new ClickInfo { location = "creditsPopup", buttonName = "closeButton" });
	}

	private void Awake()
	{
		for (int i = 0; i < CREDITS.Length; i += 2)
		{
			string leftText = CREDITS[i];
			string rightText = CREDITS[i + 1];
			// Entries are parented in array order, so the array order is the on-screen order.
			GameObject entry = Instantiate(mCreditEntryPrefab, mContents);
			// The prefab needs direct children named LeftText and RightText, each with a Text
			// component; Find returns null for a missing child and GetComponent then throws.
			entry.transform.Find("LeftText").GetComponent<Text>().text = leftText;
			entry.transform.Find("RightText").GetComponent<Text>().text = rightText;
		}
	}
}
