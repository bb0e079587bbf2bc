/*
 * A payment system that carries out payment for given payment info.
 */
namespace Monetization.Payments
{
    public interface IPaymentSystem
    {
        void Pay(IPaymentInfo paymentInfo);
    }
}
