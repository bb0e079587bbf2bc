/*
 * The offer analytics events, as PackAnalyticsSender sends them on to the senders it is given.
 */
using Monetization.Payments;

namespace Monetization.Services.AnalyticsSenders
{
	public interface IOfferAnalyticsSender
	{
		void SendShowOfferEvent(string packName, string source = null);
		void SendPaySelectedEvent(IOffer offer, string paymentSystem, string source = null);
	}

	public interface IDiscountOfferAnalyticsSender
	{
		void SendShowDiscountOfferEvent(string packName, string source = null);
		void SendPaySelectedDiscountEvent(IOffer offer, string paymentSystem, string source = null);
	}
}
