/*
 * Shows the name and unlock requirement of a locked skin, looked up by the skin's enum value in
 * two SkinsHolder arrays that need an entry for every skin.
 */
using UnityEngine;
using UnityEngine.UI;

public class LockedSkinInfoPopup : MonoBehaviour
{
	[SerializeField]
	private Text mSkinName = null;

	[SerializeField]
	private Text mRequiredAction = null;

	[SerializeField]
	private SkinsHolder mSkinsHolder = null;

	public void ShowSkinInfo(Skin skin)
	{
		mSkinName.text = mSkinsHolder.SkinNames[(int)skin];
		mRequiredAction.text = mSkinsHolder.RequiredActions[(int)skin];
	}

	public void OnCloseButtonClicked()
	{
		PopupManager.Instance.ClosePopup();
	}
}
