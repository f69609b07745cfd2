/*
 * Each ShowPopUp call creates a new instance of the popup prefab, activates it and passes the data
 * to the SimplePopUp on the prefab's root.
 */
using UnityEngine;
using VContainer;
using VContainer.Unity;

public class PopUpManager : MonoBehaviour
{
   [SerializeField]
   private GameObject _popUpPrefab;

    public void Initialize()
    {
    }

    public void ShowPopUp(IPopUpData data)
    {
        GameObject popUp = GameObject.Instantiate(_popUpPrefab);
        popUp.SetActive(true);
        popUp.GetComponent<SimplePopUp>().Show(data);
    }
}
