/*
 * Declares two read-only text contracts for purchase forms, each giving headers, a subheader split
 * into three parts, a feature list, and PayPal and card button captions.
 */
using System.Collections.Generic;

namespace Monetization.Services.TextProviders.KingLevel
{
	public interface IKingLevelFormTextProvider
	{
		string PurchaseHeader { get; }
		string KingPackHeader { get; }
		string KingPackSubheaderPart1 { get; }
		string KingPackSubheaderPart2 { get; }
		string KingPackSubheaderPart3 { get; }
		List<string> KingPackFeatures { get; }
		string PayPalButtonText { get; }
		string PayWithCardButtonText { get; }
	}

	/// <summary>
	/// Has the same shape as the form contract above, plus OfferFooterHeader.
	/// </summary>
	public interface IExitOfferTextProvider
	{
		string PurchaseHeader { get; }
		string OfferHeader { get; }
		string OfferSubheaderPart1 { get; }
		string OfferSubheaderPart2 { get; }
		string OfferSubheaderPart3 { get; }
		List<string> OfferFeatures { get; }
		string OfferFooterHeader { get; }
		string PayPalButtonText { get; }
		string PayWithCardButtonText { get; }
	}
}
