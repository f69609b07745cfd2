/*
 * Shared static actions for showing a progress bar and reporting finished processes.
 */
using System;
using System.Collections.Generic;

public interface IProgressBarElement
{
    public static Action<int> onProcessFinished;
    public static Action<Queue<string>> onShowProgressBar;
}
