/*
 * Creates a progress bar from a prefab and gives it the queue of chunk labels. The bar then
 * dequeues from that same queue object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VContainer;
using VContainer.Unity;

public class ProgressBarManager : MonoBehaviour
{
    [SerializeField]
    private GameObject _progressBarPrefab;

    public void Initialize(){}

    public void ShowProgressBar(Queue<string> chunks)
    {
        GameObject popUp = GameObject.Instantiate(_progressBarPrefab);

        popUp.GetComponent<SimpleProgressBar>().Initialize(chunks);
    }
    
}
