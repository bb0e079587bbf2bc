namespace Common.Experiments.Tools
{
    // A payment parameters builder that other parts of the program add their parameters to.
    public interface IExtendablePaymentParametersBuilder : Common.Tools.IPaymentParametersBuilder
    {
    }
}
