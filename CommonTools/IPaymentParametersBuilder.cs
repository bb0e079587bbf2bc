/*
 * Collects two string-keyed sets of payment parameters, free-form additional values and experiment
 * name-to-case pairs, each readable and clearable on its own, and serializes them with ToJson.
 */
using System.Collections.Generic;

namespace Common.Tools
{
    public interface IPaymentParametersBuilder
    {
        IDictionary<string, string> GetAdditionalParameters();
        void SetAdditionalParameter(string key, string value);
        void RemoveAdditionalParameter(string key);
        bool IsExistsAdditionalParameter(string key);
        void CleanAdditionalParameters();
        IDictionary<string, string> GetExperimentsParameters();
        void SetExperimentParameter(string experimentName, string experimentCase);
        void CleanExperimentsParameters();
        string ToJson();
    }
}
