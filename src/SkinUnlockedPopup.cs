/*
 * Each time the popup is enabled it displays the skin SkinState reports as pending, then clears it
 * so it is shown once. A coroutine reveals the close button after 1.5 s. Use equips the skin,
 * marks all skins seen and closes; Close only closes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SkinUnlockedPopup : MonoBehaviour
{
    public void OnUseButtonClicked()
    {
        SkinState.CurrentSkin = mPendingSkin.Value;
        SkinState.MarkAllSkinsSeen();
        PopupManager.Instance.ClosePopup();
    }

    public void OnCloseButtonClicked()
    {
        PopupManager.Instance.ClosePopup();
    }

    private void OnEnable()
    {
        // A pending skin must exist here; reading Value on an empty Nullable throws.
        mPendingSkin = SkinState.PendingSkin;
        SkinState.ResetPendingSkin();
        ShowSkinInfo(mPendingSkin.Value);
        mCloseButton.SetActive(false);
        StartCoroutine(ShowCloseButton());
    }

    private void ShowSkinInfo(Skin skin)
    {
        // The skin value cast to int indexes both holder arrays.
        mThumbnail.sprite = mSkinsHolder.UnlockedThumbnails[(int)skin];
        mAchievementDescription.text = mSkinsHolder.AchievementDescriptions[(int) skin].ToString();
    }

    private IEnumerator ShowCloseButton()
    {
        yield return new WaitForSeconds(1.5f);
        mCloseButton.SetActive(true);
    }

    [SerializeField]
    private Text mAchievementDescription;
    [SerializeField]
    private Image mThumbnail;
    [SerializeField]
    private SkinsHolder mSkinsHolder;
    [SerializeField]
    private GameObject mCloseButton;

    private System.Nullable<Skin> mPendingSkin;
}
