/*
 * Shows the narrative bubble: it hides itself in Awake, appears with the icon, text and subtext
 * whenever the Narrative changes, and hides again when a level starts, the game is cancelled or
 * the game ends. Its handlers are plain C# event subscriptions made in Init, so they keep firing
 * while the GameObject is inactive and can switch it back on.
 */
using UnityEngine;
using UnityEngine.UI;

public class NarrativeView : MonoBehaviour
{
	private Narrative mNarrative;
	private GameRunController mGameRunController;

	[SerializeField]
	private NarrativeIcons mNarrativeIcons = null;

	[SerializeField]
	private Image mIcon = null;

	[SerializeField]
	private Text mText = null;

	[SerializeField]
	private Text mSubtext = null;

	[SerializeField]
	private GameObject mBubbleParticles = null;

	public NarrativeView()
	{
	}

	private void Awake()
	{
		gameObject.SetActive(false);
	}

	public void Init(Scene scene)
	{
	    mNarrative = scene.GetObject<Narrative>();
	    mGameRunController = scene.GetObject<GameRunController>();

	    mNarrative.OnNarrativeChanged += OnTextChanged;
	    mGameRunController.OnLevelStarted += OnLevelStarted;
	    mGameRunController.OnGameCancelled += OnGameCancelled;
	    mGameRunController.OnGameOver += OnGameOver;
	}

    private void OnDestroy()
    {
	    mNarrative.OnNarrativeChanged -= OnTextChanged;
	    mGameRunController.OnLevelStarted -= OnLevelStarted;
	    mGameRunController.OnGameCancelled -= OnGameCancelled;
	    mGameRunController.OnGameOver -= OnGameOver;
	}

	private void OnTextChanged()
	{
		gameObject.SetActive(true);
		// Bubble particles run only for the Next icon; Hide switches them off.
		mBubbleParticles.SetActive(mNarrative.Icon == NarrativeIcon.Next);
		mIcon.enabled = (mNarrative.Icon != NarrativeIcon.None);
		// An icon with no matching sprite keeps the previously assigned sprite.
		if ((int) mNarrative.Icon < mNarrativeIcons.Sprites.Length)
			mIcon.sprite = mNarrativeIcons.Sprites[(int) mNarrative.Icon];
		mText.text = mNarrative.Text;
		mSubtext.text = mNarrative.Subtext;
	}

	private void OnLevelStarted(LevelMode levelMode, ChallengeType challengeType)
	{
		Hide();
	}

	private void OnGameCancelled()
	{
		Hide();
	}

	private void OnGameOver()
	{
		Hide();
	}
	
	private void Hide()
	{
		gameObject.SetActive(false);
		mBubbleParticles.SetActive(false);
	}
}
