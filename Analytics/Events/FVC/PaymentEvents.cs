/*
 * Analytics events for the web checkout; the caller builds each one and hands it to
 * IAnalytics.HandleEvent. OpenCheckoutInBrowserEvent and PaymentUrlRequestErrorEvent carry their
 * values in properties that the constructor fills. The two link-generated events carry no data, so
 * their type alone is what gets reported.
 */
namespace Analytics.Events.FVC
{
    public class OpenCheckoutInBrowserEvent : IEvent
    {
        public OpenCheckoutInBrowserEvent(string product, string offerType, string paymentSystem, string source, string tunnel)
        {
            Product = product;
            OfferType = offerType;
            PaymentSystem = paymentSystem;
            Source = source;
            Tunnel = tunnel;
        }

        public string Product { get; set; }
        public string OfferType { get; set; }
        public string PaymentSystem { get; set; }
        public string Source { get; set; }
        public string Tunnel { get; set; }
    }

    public class DefaultPaddlePaymentLinkGeneratedEvent : IEvent
    {
    }

    public class DefaultPaypalPaymentLinkGeneratedEvent : IEvent
    {
    }

    public class PaymentUrlRequestErrorEvent : IEvent
    {
        public PaymentUrlRequestErrorEvent(string error)
        {
            Error = error;
        }

        public string Error { get; set; }
    }
}
