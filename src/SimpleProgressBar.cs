/*
 * Shows progress through a queue of labels. Initialize subscribes to the static
 * IProgressBarElement.onProcessFinished event, sets the slider maximum to the queue length and
 * shows the first label. Each finished event dequeues one entry and advances the slider and label.
 * When the queue empties, Stop unsubscribes and destroys the bar. Update shows the elapsed time as
 * minutes and seconds.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Debug=UnityEngine.Debug;

public class SimpleProgressBar : MonoBehaviour
{
    public TMP_Text time;
    public TMP_Text chunk;
    public Slider progressBar;

    Queue<string> _chunkList;

    Stopwatch stopwatch;    

    public void Initialize(Queue<string> chunkList)
    {
        IProgressBarElement.onProcessFinished += NextChunk;

        _chunkList = chunkList;
        progressBar.maxValue = chunkList.Count;
        progressBar.value = 0;

        // Peek throws on an empty queue, so the queue passed in must hold at least one label.
        chunk.text = chunkList.Peek();

        stopwatch = new Stopwatch();
        stopwatch.Restart();
    }

    public void Update()
    {
        if(stopwatch != null)
        {
            // Example: 125000 ms shows "02:05", that is 2 whole minutes and the 5 seconds left
            // over.
            if(stopwatch.IsRunning)
                time.text = $"{stopwatch.ElapsedMilliseconds/60000:D2}:{(stopwatch.ElapsedMilliseconds/1000)%60:D2}";
        }
    }

    /// <summary>
    /// Example: with 3 labels the maximum is 3; the first event sets the value to 1, the second to
    /// 2, and the third empties the queue and calls Stop.
    /// </summary>
    public void NextChunk(int a)
    {        
        _chunkList.Dequeue();

        if(_chunkList.Count == 0)
        {
            Stop(); return;
        }

        chunk.text = _chunkList.Peek();

        progressBar.value++;
    }

    public void Stop()
    {
        // Unsubscribing before Destroy keeps the static event from calling back into a destroyed
        // bar. Removing it again in OnDestroy does nothing.
        IProgressBarElement.onProcessFinished -= NextChunk;
        stopwatch.Stop();
        Destroy(this.gameObject);
    }

    /// <summary>
    /// A bar destroyed before its last entry, e.g. by a scene unload, stops listening too.
    /// </summary>
    private void OnDestroy()
    {
        IProgressBarElement.onProcessFinished -= NextChunk;
    }
}
