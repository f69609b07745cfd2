using UnityEngine;
using VContainer;
using VContainer.Unity;

/// <summary>
/// Clase responsable de gestionar los errores que se producen en todo el proyecto.
/// </summary>
public class ErrorManager : IErrorManager, IInitializable
{    
      /// <summary>
    /// Initialize
    /// </summary>
    public void Initialize()
    {
    }
}
