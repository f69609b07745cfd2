// Stand-in for VContainer's entry point interfaces, written from the calls the project makes; not the real library.
namespace VContainer.Unity
{
    /// <summary>Entry point called when its container is built.</summary>
    public interface IInitializable
    {
        void Initialize();
    }

    /// <summary>Entry point called at the start of the frame after its container is built, before components' Start.</summary>
    public interface IStartable
    {
        void Start();
    }
}
