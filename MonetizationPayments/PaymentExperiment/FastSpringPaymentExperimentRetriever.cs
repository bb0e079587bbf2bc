/*
 * Gets a payment-link experiment for a product and remembers its variant per product. Any stored
 * earlier variant is passed to the experiment provider along with the payment details and the
 * fixed method "card". A new non-empty variant is then saved back to storage.
 */
using Common.Tools.PaymentLinkExperiments;

namespace Monetization.Payments.PaymentExperiment
{
    public class FastSpringPaymentExperimentRetriever : IPaymentExperimentRetriever
    {
        private readonly IExperimentProvider _experimentProvider;
        private readonly IPaymentLinkExperimentsStorage _paymentLinkExperimentsStorage;

        public FastSpringPaymentExperimentRetriever(
            IExperimentProvider experimentProvider,
            IPaymentLinkExperimentsStorage paymentLinkExperimentsStorage)
        {
            _experimentProvider = experimentProvider;
            _paymentLinkExperimentsStorage = paymentLinkExperimentsStorage;
        }
        
        public PaymentExperiment GetExperiment(string productName, decimal paymentAmount, string country, string referrer)
        {
            var existPreviousValue = _paymentLinkExperimentsStorage.Contains(productName);
            // Set to an empty string when nothing is stored, so the provider receives a non-null
            // previous value either way.
            var previousValue = string.Empty;
            if (existPreviousValue)
            {
                previousValue = _paymentLinkExperimentsStorage.GetExperimentValue(productName);
            }
            var paymentExperiment = _experimentProvider.ProvideExperiment(productName, "card", paymentAmount, country, referrer, previousValue);
            
            var experimentValue = paymentExperiment.Variant;
            // A null or empty variant leaves storage untouched, so the last saved variant stays.
            if (!string.IsNullOrEmpty(experimentValue))
            {
                if (!existPreviousValue || 
                    !_paymentLinkExperimentsStorage.GetExperimentValue(productName).Equals(experimentValue))
                {
                    _paymentLinkExperimentsStorage.SaveExperiment(productName, experimentValue);
                }
            }

            return paymentExperiment;
        }
    }
}
