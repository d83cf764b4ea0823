/*
 * Keeps a stack of open popups. Each Popup enum value indexes a serialized GameObject array, and
 * only the top popup's object is active. The mask image is enabled while the stack is non-empty.
 * Opening hides the previous top, shows the new one, calls any public parameterless OnPopupOpened
 * found by reflection on its MonoBehaviours, then raises OnPopupOpened. Closing reverses this and
 * raises OnAllPopupsClosed when the stack empties. Awake publishes the static Instance that the
 * popups call.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupManager : MonoBehaviour
{
    public static PopupManager Instance { get { return smInstance; } }
    public event System.Action<Popup> OnPopupOpened;
    public event System.Action<Popup> OnPopupClosed;
    public event System.Action OnAllPopupsClosed;

    public void OpenPopup(Popup popup)
    {
        mMask.enabled = true;
        if (mPopupStack.Count > 0)
        {
            Popup topPopup = Top();
            // The previous top is only hidden; it stays on the stack so ClosePopup can reactivate
            // it.
            mPopups[(int) topPopup].SetActive(false);
        }

        mPopupStack.Add(popup);
        Popup newTopPopup = Top();
        // The Popup value cast to int is the array index, so mPopups must be ordered like the
        // enum.
        GameObject popupObject = mPopups[(int) newTopPopup];
        popupObject.SetActive(true);

        // Find a component in the game object that has OnPopupOpened method and notify it
        MonoBehaviour[] components = popupObject.GetComponents<MonoBehaviour>();
        // Every component that has the method is called, unlike the back-button path, which stops
        // at the first.
        foreach (MonoBehaviour component in components)
        {
            System.Reflection.MethodInfo onPopupOpened = component.GetType().GetMethod("OnPopupOpened");
            if (onPopupOpened != null)
            {
                onPopupOpened.Invoke(component, null);
            }
        }

        NotifyPopupOpened(popup);
    }

    public void ClosePopup()
    {
        // Needs at least one open popup; on an empty stack, Top() indexes -1 and the List throws.
        Popup topPopup = Top();
        mPopups[(int) topPopup].SetActive(false);

        mPopupStack.RemoveAt(mPopupStack.Count - 1);
        if (mPopupStack.Count > 0)
        {
            mPopups[(int) Top()].SetActive(true);
        }

        // The closed event fires after the popup beneath is reactivated and before
        // OnAllPopupsClosed.
        NotifyPopupClosed(topPopup);
        if (mPopupStack.Count == 0)
        {
            mMask.enabled = false;
            NotifyAllPopupsClosed();
        }
    }

    /**
     * Calls the OnHardwareBackButtonClicked method of all classes
     * including in the popup and depending on the result, closes the popup.
     * The method returns true to close, false to not to close
     */
    public void ClosePopupDueToBackButton()
    {
        Popup topPopup = Top();
        GameObject popupObject = mPopups[(int) topPopup];

        // Find a component in the game object that has OnHardwareBackButtonClicked method and notify it
        System.Boolean closePopup = true;
        MonoBehaviour[] components = popupObject.GetComponents<MonoBehaviour>();
        foreach (MonoBehaviour component in components)
        {
            System.Reflection.MethodInfo onHardwareBackButtonClicked = component.GetType().GetMethod("OnHardwareBackButtonClicked");
            if (onHardwareBackButtonClicked != null)
            {
                // Only the first component with the method is consulted. A void method returns
                // null, the unboxing cast then throws and is caught, and closePopup stays true;
                // RevivePopup's handler is closed this way.
                System.Object result = onHardwareBackButtonClicked.Invoke(component, null);
                try
                {
                    closePopup = (System.Boolean)result;
                }
                catch (System.Exception)
                {
                }
                break;
            }
        }

        if (closePopup)
        {
            ClosePopup();
        }
    }

    private Popup Top()
    {
        // The last list element is the top of the stack.
        return mPopupStack[mPopupStack.Count - 1];
    }

    private void NotifyPopupOpened(Popup popup)
    {
        if (OnPopupOpened != null)
        {
            OnPopupOpened(popup);
        }
    }

    private void NotifyPopupClosed(Popup popup)
    {
        if (OnPopupClosed != null)
        {
            OnPopupClosed(popup);
        }
    }

    private void NotifyAllPopupsClosed()
    {
        if (OnAllPopupsClosed != null)
        {
            OnAllPopupsClosed();
        }
    }

    private static PopupManager smInstance;

    [SerializeField]
    private Image mMask;

    [SerializeField]
    private GameObject[] mPopups;

    private void Awake()
    {
        // The last PopupManager to wake becomes Instance.
        smInstance = this;
        mMask.enabled = false;
    }

    private List<Popup> mPopupStack = new List<Popup>();
}
