/*
 * Builds a popup from IPopUpData. It sets both texts, shows buttons according to BUTTON_FLAGS, and
 * wires each click either to the caller's callback or to closing, which destroys the popup's
 * GameObject. It can also close itself after a delay.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

public class SimplePopUp : MonoBehaviour
{
    public TMP_Text title;
    public TMP_Text message;
    public GameObject accept;
    public GameObject cancel;
    
    public void Show(IPopUpData data)
    {
        Configure(data);
    }

    private void Configure(IPopUpData _data)
    {
        title.SetText(_data.title);
        message.SetText(_data.message);

        // NONE hides both buttons, ACCEPT shows only accept, and CANCEL shows both. Any other
        // value leaves both buttons as they are in the prefab.
        switch (_data.buttonsType)
        {
            case BUTTON_FLAGS.NONE:
                accept.gameObject.SetActive(false);
                cancel.gameObject.SetActive(false);
                break;

            case BUTTON_FLAGS.ACCEPT:
                accept.gameObject.SetActive(true);
                cancel.gameObject.SetActive(false);

                // When a callback is given, a click runs only that callback and does not close the
                // popup. Without one, the click destroys the popup.
                if (_data.acceptButtonSignal != null)
                    accept.GetComponent<Button>().onClick.AddListener(() => _data.acceptButtonSignal());
                else
                    accept.GetComponent<Button>().onClick.AddListener(OnClose);
                break;

            case BUTTON_FLAGS.CANCEL:
                accept.gameObject.SetActive(true);
                cancel.gameObject.SetActive(true);

                if (_data.acceptButtonSignal != null)
                    accept.GetComponent<Button>().onClick.AddListener(() => _data.acceptButtonSignal());
                else
                    accept.GetComponent<Button>().onClick.AddListener(OnClose);

                // The cancel button follows the same rule: the caller's callback if one is set,
                // otherwise closing.
                if (_data.cancelButtonSignal != null)
                    cancel.GetComponent<Button>().onClick.AddListener(() => _data.cancelButtonSignal());
                else
                    cancel.GetComponent<Button>().onClick.AddListener(OnClose);
                break;
        }

        // Example: closeAtTime 3 destroys the popup 3 seconds after Show. WaitForSeconds counts
        // scaled time, so Time.timeScale stretches or pauses the wait.
        if (_data.autoClose)
            StartCoroutine(AutoClose(_data));
    }

    /// <summary>
    /// Destroying the GameObject early stops this coroutine, so there is no second OnClose.
    /// </summary>
    IEnumerator AutoClose(IPopUpData data)
    {
        yield return new WaitForSeconds(data.closeAtTime);
        OnClose();
    }

    private void OnClose()
    {
        Destroy(this.gameObject);
    }
}
