/*
 * Shows the coin total in the HUD and opens the store when tapped. Init must run first: it takes
 * LevelColors from the scene and subscribes to colour, coin-total and game-state changes.
 * OnDestroy undoes those subscriptions and relies on mLevelColors having been set by Init. Each
 * state change toggles visibility and records which store entry location the next tap passes to
 * the store popup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CoinsIndicator : MonoBehaviour
{
  /// <summary>
  /// Written only on state changes; before the first one it holds the enum's default value.
  /// </summary>
  private StoreEntryLocation mStoreEntryLocation;
  private LevelColors mLevelColors;

  [SerializeField]
  private Text mCoinsText = null;
  [SerializeField]
  private Image mCoinsImage = null;


  public void Init(Scene scene)
  {
    mLevelColors = scene.GetObject<LevelColors>();
    mLevelColors.OnColorsChanged += OnColorsChanged;
    CoinManager.Instance.OnTotalCoinsChanged += OnCoinsValueChanged;
    GameStateManager.OnStateChanged += OnStateChanged;
    UpdateCoinsView();
  }


  public void OnCoinsButtonClicked()
  {
    AudioPlayer.Instance.PlaySound(AudioClips.Instance.ButtonPress);
    StorePopup.Open(mStoreEntryLocation);
    UiEventDispatcher.NotifyButtonClick(new ClickInfo { location = "hud", buttonName = "coinsButton" });
  }


  private void OnDestroy()
  {
    mLevelColors.OnColorsChanged -= OnColorsChanged;
    CoinManager.Instance.OnTotalCoinsChanged -= OnCoinsValueChanged;
    GameStateManager.OnStateChanged -= OnStateChanged;
  }


  private void OnStateChanged(GameState state)
  {
    // Hidden on the level and skin selection screens and shown in every other state.
    gameObject.SetActive(state != GameState.LevelSelection && state != GameState.SkinSelection);
    mStoreEntryLocation = GetStoreEntryLocationForState(state);
  }


  private void OnColorsChanged()
  {
    // The coin icon takes the level's second colour.
    mCoinsImage.color = mLevelColors.Color2;
  }


  private void OnCoinsValueChanged(Int32 coins)
  {
    UpdateCoinsView();
  }


  /// <summary>
  /// LevelSuccessful and LevelFailed both give PostGameRunScreen. Title and every unlisted state
  /// give MainScreen.
  /// </summary>
  private StoreEntryLocation GetStoreEntryLocationForState(GameState state)
  {
    switch (state)
    {
      case GameState.InGame:
        return StoreEntryLocation.GameScreen;
      case GameState.Title:
        return StoreEntryLocation.MainScreen;
      case GameState.LevelSuccessful:
      case GameState.LevelFailed:
        return StoreEntryLocation.PostGameRunScreen;
      default:
        return StoreEntryLocation.MainScreen;
    }
  }


  private void UpdateCoinsView()
  {
    mCoinsText.text = CoinManager.Instance.TotalCoins.ToString();
  }
}
