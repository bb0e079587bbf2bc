/*
 * Fans each offer analytics event out to every sender registered on it, so callers deal with one
 * object. Create starts with two empty lists, and the With methods append to them and return the
 * same instance for chaining. Plain offer events go only to the first list and discount events
 * only to the second.
 */
using System.Collections.Generic;
using Monetization.Payments;

namespace Monetization.Services.AnalyticsSenders
{
	public class PackAnalyticsSender : IOfferAnalyticsSender, IDiscountOfferAnalyticsSender
	{
		private readonly List<IOfferAnalyticsSender> _offerAnalyticsSenders;
		private readonly List<IDiscountOfferAnalyticsSender> _discountOfferAnalyticsSenders;

		private PackAnalyticsSender()
		{
			_offerAnalyticsSenders = new List<IOfferAnalyticsSender>();
			_discountOfferAnalyticsSenders = new List<IDiscountOfferAnalyticsSender>();
		}

		public static PackAnalyticsSender Create()
		{
			return new PackAnalyticsSender();
		}

		public PackAnalyticsSender WithOfferAnalyticsSender(IOfferAnalyticsSender sender)
		{
			_offerAnalyticsSenders.Add(sender);
			return this;
		}

		public PackAnalyticsSender WithDiscountOfferAnalyticsSender(IDiscountOfferAnalyticsSender sender)
		{
			_discountOfferAnalyticsSenders.Add(sender);
			return this;
		}

		/// <summary>
		/// With no registered senders this does nothing. Senders run in registration order, and an
		/// exception from one stops the later ones from being called.
		/// </summary>
		public void SendShowOfferEvent(string packName, string source = null)
		{
			_offerAnalyticsSenders.ForEach(sender => sender.SendShowOfferEvent(packName, source));
		}

		public void SendPaySelectedEvent(IOffer offer, string paymentSystem, string source = null)
		{
			_offerAnalyticsSenders.ForEach(sender => sender.SendPaySelectedEvent(offer, paymentSystem, source));
		}

		public void SendShowDiscountOfferEvent(string packName, string source = null)
		{
			_discountOfferAnalyticsSenders.ForEach(sender => sender.SendShowDiscountOfferEvent(packName, source));
		}

		public void SendPaySelectedDiscountEvent(IOffer offer, string paymentSystem, string source = null)
		{
			_discountOfferAnalyticsSenders.ForEach(sender => sender.SendPaySelectedDiscountEvent(offer, paymentSystem, source));
		}
	}
}
