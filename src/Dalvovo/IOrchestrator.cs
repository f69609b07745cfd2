/*
 * Declares where assets load from and the delegates for the load lifecycle: start, progress with a
 * message and value, completion, and failure.
 */
namespace Dalvovo
{
  public enum LoadAssetsFrom
  {
    PROJECT,
    BUNDLE,
  }
}

public delegate void LoadStart();
public delegate void LoadProgress(string message, float progress);
public delegate void LoadComplete();
/// <summary>
/// The error group and code here form the same pair that ErrorHandler.RaiseError takes.
/// </summary>
public delegate void LoadFailed(int errorGroup, int errorCode, string reason);

internal interface IOrchestrator
{
  bool IsReady { get; }

  event LoadStart OnLoadStart;
  event LoadProgress OnLoadProgress;
  event LoadComplete OnLoadComplete;
}
