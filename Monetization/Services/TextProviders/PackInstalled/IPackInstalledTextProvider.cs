namespace Monetization.Services.TextProviders.PackInstalled
{
	// The texts of the window shown once a pack is installed.
	public interface IPackInstalledTextProvider
	{
		string PackInstalledWindowTitle { get; }
		string PackInstalledWindowText { get; }
		string PackInstalledButtonText { get; }
	}
}
