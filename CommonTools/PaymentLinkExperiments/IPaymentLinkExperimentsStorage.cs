/*
 * Keeps one experiment value per product name, which can be checked for, read and saved.
 */
namespace Common.Tools.PaymentLinkExperiments
{
    public interface IPaymentLinkExperimentsStorage
    {
        bool Contains(string productName);
        string GetExperimentValue(string productName);
        void SaveExperiment(string productName, string experimentValue);
    }
}
