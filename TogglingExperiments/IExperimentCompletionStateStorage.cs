/*
 * Records and queries whether the experiment under a string key is completed.
 */
namespace Toggling.Experiments
{
    public interface IExperimentCompletionStateStorage
    {
        void SetComplete(string key);
        bool IsCompleted(string key);
    }
}
