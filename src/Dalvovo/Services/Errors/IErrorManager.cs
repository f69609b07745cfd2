/*
 * Contracts for reporting errors: IErrorHandler raises an error by group and code, as ErrorHandler
 * does, while IErrorManager separates pop-up reporting from console reporting.
 */
using VContainer.Unity;

namespace Dalvovo.Services.Errors 
{
  public interface IErrorHandler
  {
    void RaiseError(int errGroup, int errCode, string exceptionMessage);
  }
}

public interface IErrorManager
{
  void ShowPopupError(int errGroup, int errCode, string exceptionMessage);
  void ThrowConsoleError(int errGroup, int errCode, string exceptionMessage);
}
