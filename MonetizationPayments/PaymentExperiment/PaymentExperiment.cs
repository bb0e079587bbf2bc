/*
 * Holds an experiment's variant and link; the retriever saves the variant per product.
 */
namespace Monetization.Payments.PaymentExperiment
{
    public class PaymentExperiment
    {
        public PaymentExperiment(string variant, string link)
        {
            Variant = variant;
            Link = link;
        }

        public string Variant { get; }
        public string Link { get; }
    }
}
