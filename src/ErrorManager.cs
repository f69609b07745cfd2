using Dalvovo.Services.Errors;
using UnityEngine;
using VContainer;
using VContainer.Unity;

/// <summary>
/// Clase responsable de gestionar los errores que se producen en todo el proyecto.
/// </summary>
public class ErrorManager : IErrorManager, IInitializable
{    
    private readonly ErrorHandler _errorHandler = new ErrorHandler();

      /// <summary>
    /// Initialize
    /// </summary>
    public void Initialize()
    {
        _errorHandler.Initialize();
    }

    /// <summary>
    /// Shows the error's pop-up, as ErrorHandler.RaiseError does.
    /// </summary>
    public void ShowPopupError(int errGroup, int errCode, string exceptionMessage)
    {
        _errorHandler.RaiseError(errGroup, errCode, exceptionMessage);
    }

    /// <summary>
    /// Writes the error to the console as "group.code message".
    /// </summary>
    public void ThrowConsoleError(int errGroup, int errCode, string exceptionMessage)
    {
        Debug.LogError($"{errGroup}.{errCode} {exceptionMessage}");
    }
}
