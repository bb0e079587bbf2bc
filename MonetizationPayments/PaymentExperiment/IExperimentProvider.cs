/*
 * Returns a PaymentExperiment for a product, payment button, amount, country, referrer and
 * experiment value.
 */
namespace Monetization.Payments.PaymentExperiment
{
    public interface IExperimentProvider
    {
        PaymentExperiment ProvideExperiment(string productName, string paymentButton, decimal paymentAmount,
            string country, string referrer, string experimentValue);
    }
}
