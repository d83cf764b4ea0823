/*
 * Shows the starter pack indicator only while the offer is active and the game is on the title,
 * level-successful or level-failed screen. Until the first state change, mIsActive starts true, so
 * only the offer decides.
 */
using UnityEngine;

public class StarterPackIndicator : MonoBehaviour
{
	[SerializeField] GameObject mHolder;

	bool mIsActive = true;

	public void OnClick()
	{
		AudioPlayer.Instance.PlaySound(AudioClips.Instance.ButtonPress);
		StarterPackPopup.Show(PopupOpenMode.Click);
	}

	void Awake()
	{
		StarterPack.OnActiveStateChanged += OnActiveStateChanged;
		GameStateManager.OnStateChanged += OnGameStateChanged;
		UpdateView();
	}

	void OnDestroy()
	{
		StarterPack.OnActiveStateChanged -= OnActiveStateChanged;
		GameStateManager.OnStateChanged -= OnGameStateChanged;
	}

	void OnActiveStateChanged()
	{
		UpdateView();
	}

	void OnGameStateChanged(GameState state)
	{
		// Every other game state hides the indicator.
		mIsActive = (state == GameState.Title || state == GameState.LevelSuccessful || state == GameState.LevelFailed);
		UpdateView();
	}

	void UpdateView()
	{
		mHolder.SetActive(mIsActive && StarterPack.IsActive);
	}
}
