/*
 * Builds and runs the skin selection screen. It stays hidden until the game state switches to
 * SkinSelection. The first such switch creates a button for each available skin, subscribes to
 * skin unlock and current-skin events, and places the highlight. Each later switch into that state
 * refocuses the grid on the current skin and marks all skins seen. Clicking an unlocked skin
 * selects it and pops the state, while a locked one opens an info popup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SkinSelector : MonoBehaviour
{
	[SerializeField] GameObject mButtonCellPrefab;
	[SerializeField] GridLayoutGroup mGrid;
	[SerializeField] GridLayout mGridLayout;
	[SerializeField] RectTransform mHighlight;
	[SerializeField] LockedSkinInfoPopup mLockedSkinInfoPopup;
	[SerializeField] SkinsHolder mSkinsHolder;

	const string LOCATION = "skinSelectionScreen";

	bool mIsInitialized;
	/// <summary>
	/// Indexed by the skin's enum value, not by its position in SKIN_ORDER; entries for skins that
	/// are not available stay unset.
	/// </summary>
	RectTransform[] mButtonCells;

	public void OnCloseButtonClicked()
	{
		AudioPlayer.Instance.PlaySound(AudioClips.Instance.ButtonPress);
		GameStateManager.PopState();

		UiEventDispatcher.NotifyButtonClick(new ClickInfo { location = LOCATION, buttonName = "closeButton" });
	}

	void Awake()
	{
		// Hidden from the start, so OnGameStateChanged alone decides visibility; the state
		// listener stays attached while the object is inactive.
		gameObject.SetActive(false);

		GameStateManager.OnStateChanged += OnGameStateChanged;
	}

	void OnDestroy()
	{
		GameStateManager.OnStateChanged -= OnGameStateChanged;
		SkinState.OnSkinUnlocked -= OnSkinUnlocked;
		SkinState.OnCurrentSkinChanged -= OnCurrentSkinChanged;
	}

	void OnEnable()
	{
		// Focus uses the skin's position in display order; Array.IndexOf gives -1 if the current
		// skin is not in SKIN_ORDER.
		var index = Array.IndexOf(SkinUtils.SKIN_ORDER, SkinState.CurrentSkin);
		mGridLayout.BringElementIntoFocus(index);
	}

	void OnGameStateChanged(GameState state)
	{
		if (state == GameState.SkinSelection && !mIsInitialized)
		{
			// Init runs before SetActive, so the buttons already exist when OnEnable focuses the
			// grid.
			Init();
		}

		gameObject.SetActive(state == GameState.SkinSelection);

		if (state == GameState.SkinSelection)
		{
			SkinState.MarkAllSkinsSeen();
		}
	}

	void Init()
	{
		mIsInitialized = true;

		SkinState.OnSkinUnlocked += OnSkinUnlocked;
		SkinState.OnCurrentSkinChanged += OnCurrentSkinChanged;

		CreateSkinButtons();
		UpdateHighlightPosition();
		mGridLayout.ApplyLayout();
	}

	void CreateSkinButtons()
	{
		var skinCount = SkinUtils.GetSkinCount();
		// Sized by skin count, so every (int) skin value stored here must be below GetSkinCount().
		mButtonCells = new RectTransform[skinCount];

		for (var i = 0; i < skinCount; i++)
		{
			var skin = SkinUtils.SKIN_ORDER[i];

			if (!SkinState.IsSkinAvailable(skin))
			{
				continue;
			}

			var skinIndex = (int) skin;

			var buttonCellObj = Instantiate(mButtonCellPrefab, mGrid.transform);
			var buttonCell = buttonCellObj.transform as RectTransform;
			mButtonCells[skinIndex] = buttonCell;

			var label = buttonCell.GetComponentInChildren<Text>(true);
			label.text = mSkinsHolder.SkinNames[skinIndex];

			var button = buttonCell.GetComponentInChildren<Button>(true);
			var skinIndexCapture = skinIndex;
			button.onClick.AddListener(() => OnSkinButtonClicked(skinIndexCapture));

			UpdateSkinButton(skinIndex);
		}
	}

	void OnSkinButtonClicked(int skinIndex)
	{
		var skin = (Skin) skinIndex;

		if (SkinState.IsSkinUnlocked(skin))
		{
			SkinState.CurrentSkin = skin;

			AudioPlayer.Instance.PlaySound(AudioClips.Instance.ButtonPress);
			GameStateManager.PopState();

			UiEventDispatcher.NotifyButtonClick(new ClickInfo { location = LOCATION, buttonName = "skinButton_" + skin } );
		}
		else
		{
			mLockedSkinInfoPopup.ShowSkinInfo(skin);
			PopupManager.Instance.OpenPopup(Popup.LockedSkinInfo);
		}
	}

	void UpdateSkinButton(int skinIndex)
	{
		// A skin value at or beyond the array size has no cell, so there is nothing to update.
		if (skinIndex >= mButtonCells.Length)
		{
			return;
		}

		var buttonCell = mButtonCells[skinIndex];
		// Depends on the button prefab keeping a Holder/Button/Thumbnail child that carries an
		// Image.
		var thumbnail = buttonCell.Find("Holder/Button/Thumbnail").transform.GetComponent<Image>();

		if (SkinState.IsSkinUnlocked((Skin) skinIndex))
		{
			thumbnail.sprite = mSkinsHolder.UnlockedThumbnails[skinIndex];
		}
		else
		{
			thumbnail.sprite = mSkinsHolder.LockedThumbnail;
		}
	}

	void OnSkinUnlocked(Skin skin)
	{
		UpdateSkinButton((int) skin);
	}

	void OnCurrentSkinChanged()
	{
		UpdateHighlightPosition();
	}

	void UpdateHighlightPosition()
	{
		var index = Array.IndexOf(SkinUtils.SKIN_ORDER, SkinState.CurrentSkin);
		// Like OnEnable, the highlight uses the display-order position, not the enum value.
		mGridLayout.SetObjectAtElementIndex(mHighlight, index);
	}
}
