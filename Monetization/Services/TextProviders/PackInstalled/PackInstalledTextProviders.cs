/*
 * Provides the title, body text and button caption for the window shown after a pack is installed,
 * with one class per pack plus a generic class that fills in a pack name. Each class resolves its
 * three strings once, in its constructor, from the localized resources. The texts therefore follow
 * the UI culture of the thread that creates the instance and do not change if that culture changes
 * later. Callers pick a class and read its three get-only properties, and instances share no
 * state.
 */
using Common;
using Monetization.Resources;

namespace Monetization.Services.TextProviders.PackInstalled
{
	public class PremiumPackInstalledTextProvider : IPackInstalledTextProvider
	{
		public PremiumPackInstalledTextProvider()
		{
			PackInstalledWindowText = Monetization.Resources.Monetization.FVDPremiumPackWasInstalledSuccessfully;
			PackInstalledWindowTitle = Monetization.Resources.Monetization.FVDPremiumPackInstalled;
			// Most packs use the shared OK caption; only the mega pack and web pack classes use
			// their own success-button caption.
			PackInstalledButtonText = DravotoCommon.OK;
		}

		public string PackInstalledWindowTitle { get; }

		public string PackInstalledWindowText { get; }

		public string PackInstalledButtonText { get; }
	}

	public class GoldPackInstalledTextProvider : IPackInstalledTextProvider
	{
		public GoldPackInstalledTextProvider()
		{
			PackInstalledWindowTitle = Monetization.Resources.Monetization.FVCGoldPackInstalled;
			PackInstalledWindowText = Monetization.Resources.Monetization.FVCGoldPackWasInstalledSuccessfully;
			PackInstalledButtonText = DravotoCommon.OK;
		}

		public string PackInstalledWindowTitle { get; }

		public string PackInstalledWindowText { get; }

		public string PackInstalledButtonText { get; }
	}

	public class InfinitePackInstalledTextProvider : IPackInstalledTextProvider
	{
		public InfinitePackInstalledTextProvider()
		{
			PackInstalledWindowText = Monetization.Resources.Monetization.FACInfinitePackInstalledWindowText;
			PackInstalledWindowTitle = Monetization.Resources.Monetization.FACInfinitePackInstalledWindowTitle;
			PackInstalledButtonText = DravotoCommon.OK;
		}

		public string PackInstalledWindowTitle { get; }

		public string PackInstalledWindowText { get; }

		public string PackInstalledButtonText { get; }
	}

	public class MegaPackInstalledTextProvider : IPackInstalledTextProvider
	{
		public MegaPackInstalledTextProvider()
		{
			PackInstalledWindowText = Monetization.Resources.Monetization.FVCMegaPackInstalledWindowText;
			PackInstalledWindowTitle = Monetization.Resources.Monetization.FVCMegaPackInstalledWindowTitle;
			// Uses the dedicated success-button caption rather than OK, as the web pack class also
			// does.
			PackInstalledButtonText = DravotoCommon.MegaPackInstalledSuccessButton;
		}

		public string PackInstalledWindowTitle { get; }

		public string PackInstalledWindowText { get; }

		public string PackInstalledButtonText { get; }
	}

	public class RemoveBrandingPackInstalledTextProvider : IPackInstalledTextProvider
	{
		public RemoveBrandingPackInstalledTextProvider()
		{
			PackInstalledWindowTitle = Monetization.Resources.Monetization.FVCRemoveBrandingPackInstalled;
			PackInstalledWindowText =
				Monetization.Resources.Monetization.FVCRemoveBrandingPackWasInstalledSuccessfully;
			PackInstalledButtonText = DravotoCommon.OK;
		}

		public string PackInstalledWindowTitle { get; }

		public string PackInstalledWindowText { get; }

		public string PackInstalledButtonText { get; }
	}

	public class SuperSalePackInstalledTextProvider : IPackInstalledTextProvider
	{
		public SuperSalePackInstalledTextProvider()
		{
			PackInstalledWindowText = Monetization.Resources.Monetization.MsgSuperSalePackActivatedText;
			PackInstalledWindowTitle = Monetization.Resources.Monetization.MsgSuperSalePackActivatedTitle;
			PackInstalledButtonText = DravotoCommon.OK;
		}

		public string PackInstalledWindowTitle { get; }

		public string PackInstalledWindowText { get; }

		public string PackInstalledButtonText { get; }
	}

	public class WebPackInstalledTextProvider : IPackInstalledTextProvider
	{
		public WebPackInstalledTextProvider()
		{
			PackInstalledWindowText = Monetization.Resources.Monetization.FVCWebPackWasInstalledSuccessfully;
			PackInstalledWindowTitle = Monetization.Resources.Monetization.FVCWebPackInstalled;
			// Shares the mega pack's success-button caption, so changing that resource changes
			// both windows.
			PackInstalledButtonText = DravotoCommon.MegaPackInstalledSuccessButton;
		}

		public string PackInstalledWindowTitle { get; }

		public string PackInstalledWindowText { get; }

		public string PackInstalledButtonText { get; }
	}

	/// <summary>
	/// Serves any pack without a class of its own by putting the given pack name into shared
	/// templates.
	/// </summary>
	public class PackInstalledTextProvider : IPackInstalledTextProvider
	{
		public PackInstalledTextProvider(string packName)
		{
			// String.Replace swaps every exact, case-sensitive occurrence of %PackName%. For
			// example, a template '%PackName% is ready' with packName 'Gold' becomes 'Gold is
			// ready'. A null packName removes the placeholder, and a template without the
			// placeholder is returned unchanged.
			PackInstalledWindowTitle =
				Monetization.Resources.Monetization.PackInstalledWindowTitle.Replace("%PackName%", packName);
			PackInstalledWindowText =
				Monetization.Resources.Monetization.PackInstalledWindowText.Replace("%PackName%", packName);
			// The button caption is not templated and stays the shared OK text.
			PackInstalledButtonText = DravotoCommon.OK;
		}

		public string PackInstalledWindowTitle { get; }

		public string PackInstalledWindowText { get; }

		public string PackInstalledButtonText { get; }
	}
}
