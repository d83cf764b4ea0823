/*
 * Keeps in-game HUD pieces in step with play: progress percentage, current level number, the level
 * badge and the world root. Init fetches the run controller, level colors and level progress from
 * the scene and subscribes to their events and to static profile and game-state events, and
 * OnDestroy removes the same handlers. A current-level change pushes that level's colors into
 * LevelColors and refreshes the number, while game-state changes decide what is visible.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GameRunView : MonoBehaviour
{
	private LevelColors mLevelColors;
	private LevelProgress mLevelProgress;

	[SerializeField]
	private Text mProgressText = null;

	[SerializeField]
	private Text mProgressHelperText = null;

	[SerializeField]
	private Canvas mCanvas = null;

	[SerializeField]
	private GameRunController mGameRunController = null;

	[SerializeField]
	private Image mCurrentLevelImage = null;

	[SerializeField]
	private Text mCurrentLevelText = null;

	[SerializeField]
	private Transform mWorld = null;

	public GameRunView()
	{
	}

	public void Init(Scene scene)
	{
	    mGameRunController = scene.GetObject<GameRunController>();
	    mLevelColors = scene.GetObject<LevelColors>();
		mLevelProgress = scene.GetObject<LevelProgress>();
		
	    mGameRunController.OnLevelStarted += OnLevelStarted;
	    mLevelColors.OnColorsChanged += OnLevelColorsChanged;
	    mLevelProgress.OnProgress += OnLevelProgress;
	    mLevelProgress.OnComplete += OnLevelComplete;
	    ProfileState.OnCurrentLevelChanged += OnCurrentLevelChanged;
	    GameStateManager.OnStateChanged += OnGameStateChanged;
	}

	private void Awake()
	{
		mProgressText.gameObject.SetActive(false);
		UpdateView();
	}

	private void OnDestroy()
	{
	    mGameRunController.OnLevelStarted -= OnLevelStarted;
	    mLevelColors.OnColorsChanged -= OnLevelColorsChanged;
	    mLevelProgress.OnProgress -= OnLevelProgress;
	    mLevelProgress.OnComplete -= OnLevelComplete;
	    ProfileState.OnCurrentLevelChanged -= OnCurrentLevelChanged;
	    GameStateManager.OnStateChanged -= OnGameStateChanged;
	}

    private void OnEnable()
    {
        StartCoroutine(WaitFrameAndAdjustTextSize());
    }

    private IEnumerator WaitFrameAndAdjustTextSize()
    {
        // Waiting for end of frame lets the helper text's best-fit pass produce a font size first.
        yield return new WaitForEndOfFrame();
        // The generator's best-fit size is in canvas-scaled pixels, so dividing by the scale
        // factor converts it back, e.g. 80 at scale 2 gives a font size of 40.
        mProgressText.fontSize = (int) (mProgressHelperText.cachedTextGenerator.fontSizeUsedForBestFit / mCanvas.scaleFactor);
    }

    private void OnLevelStarted(LevelMode levelMode, ChallengeType challengeType)
	{
		// The badge appears only for regular challenges; OnGameStateChanged hides it again
		// whenever the state is not InGame.
		if (challengeType == ChallengeType.Regular)
		{
			mCurrentLevelImage.gameObject.SetActive(true);
		}
	}

	private void OnLevelColorsChanged()
	{
		mCurrentLevelImage.color = mLevelColors.Color2;
	}

	private void OnLevelProgress(float start, float end)
	{
		UpdateProgress();
	}

	private void OnLevelComplete()
	{
		UpdateProgress();
	}

	private void UpdateProgress()
	{
		// The int cast truncates, so a fill of 0.737 shows as 73%.
		mProgressText.text = $"{(int)(mLevelProgress.TotalFillPercentage * 100.0f)}%";
	}

	private void OnCurrentLevelChanged()
	{
		SetColorsForCurrentLevel();
		UpdateView();
	}

	private void SetColorsForCurrentLevel()
	{
		Normerix.LevelInfo levelInfo = LevelData.Instance.GetLevelInfo(ProfileState.CurrentLevel);
		mLevelColors.SetColors(levelInfo.GetShapeColor(0), levelInfo.GetShapeColor(1), levelInfo.GetShadowColor());
	}

	private void OnGameStateChanged(GameState state)
	{
		if (state == GameState.InGame)
		{
			SetWorldPosition();
		}

		if (state != GameState.InGame)
		{
			mCurrentLevelImage.gameObject.SetActive(false);
		}

		mProgressText.gameObject.SetActive(state == GameState.InGame);

		// The world root stays visible on the title screen as well as in game; every other state
		// hides it.
		mWorld.gameObject.SetActive(state == GameState.InGame || state == GameState.Title);
	}

	private void UpdateView()
	{
		// CurrentLevel is shown plus one, so level 0 reads as 1.
		mCurrentLevelText.text = (ProfileState.CurrentLevel + 1).ToString();
	}

	private void SetWorldPosition()
	{
		// Only x and y are reset to zero; the existing z depth is kept.
		mWorld.localPosition = new Vector3(0.0f, 0.0f, mWorld.localPosition.z);
	}
}
