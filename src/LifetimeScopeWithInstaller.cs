using Dalvovo;
using VContainer;
using VContainer.Unity;

/// <summary>
/// A lifetime scope whose registrations come from the installer components on its GameObject, in
/// component order.
/// </summary>
public class LifetimeScopeWithInstaller : LifetimeScope
{
    protected override void Configure(IContainerBuilder builder)
    {
        foreach (var installer in GetComponents<InstallerComponent>())
        {
            installer.Install(builder);
        }
    }
}
