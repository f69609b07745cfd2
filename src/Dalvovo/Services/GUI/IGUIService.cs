/*
 * Global service contract for showing a pop-up described by IPopUpData.
 */
namespace Dalvovo.Services.GUI {
    public interface IGUIService: IGlobalService
    {
        public void ShowPopUp(IPopUpData data);
    }
}
