/*
 * Looks up a PaymentExperiment by product, amount, country and referrer, with no button or
 * experiment value.
 */
namespace Monetization.Payments.PaymentExperiment
{
    public interface IPaymentExperimentRetriever
    {
        PaymentExperiment GetExperiment(string productName, decimal paymentAmount, string country, string referrer);
    }
}
