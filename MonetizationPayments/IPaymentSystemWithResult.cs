/*
 * A payment system variant that also reports whether the purchase completed.
 */
namespace Monetization.Payments
{
    public interface IPaymentSystemWithResult : IPaymentSystem
    {
        void Pay(IPaymentInfo paymentInfo, out bool isPurchaseCompleted);
    }
}
