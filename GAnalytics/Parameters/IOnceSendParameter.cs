/*
 * A parameter meant to go out once, with a send flag, a Freeze call and an optional value.
 */
using GoCartMonad;

namespace GAnalytics.Parameters
{
    public interface IOnceSendParameter<out T> 
        where T : IOnceSendParameter<T>
    {
        bool ShouldSend { get; set; }
        void Freeze();
        Maybe<IParameter> Value { get; }
    }
}
