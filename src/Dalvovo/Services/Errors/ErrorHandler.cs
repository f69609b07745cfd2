/*
 * Turns an error group and code into a pop-up. Initialize must run first to load the resolver.
 * RaiseError then resolves a descriptor and, only when MustShow is set, broadcasts pop-up data
 * through the static IPopUpElement.onShowPopUp.
 */
using VContainer; 

namespace Dalvovo.Services.Errors 
{
  public class ErrorHandler : IErrorHandler, IPopUpElement, VContainer.Unity.IInitializable
  {
    ErrorResolver errorResolver;

    public void Initialize()
    {
      errorResolver = new ErrorResolver();  
    }
    

    public void RaiseError(int errGroup, int errCode, string exceptionMessage)
    {
      var errDescriptor = errorResolver.GetErrorDescriptor(errGroup, errCode, exceptionMessage);
      if(errDescriptor.MustShow)
      {
        var popData = new PopUpData();
        // For example, group 2 with error "7" produces "2.7", followed by the message and the
        // technical text on separate lines.
        popData.Initialize("Error", errDescriptor.GroupCode.ToString() + "." + errDescriptor.ErrorCode + "\n" + errDescriptor.ErrorMessage + "\n" + errDescriptor.TechMessage,
                           errDescriptor.buttonsType, errDescriptor.autoClose, errDescriptor.closeAtTime);
        IPopUpElement.onShowPopUp?.Invoke(popData);
      }
    }
  }
}
