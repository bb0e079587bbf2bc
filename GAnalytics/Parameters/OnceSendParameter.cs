/*
 * Wraps one parameter so that reading Value both yields it and uses it up.
 */
using GoCartMonad;

namespace GAnalytics.Parameters
{
    // A parameter that goes out once at most, and only while ShouldSend; Freeze fixes ShouldSend.
    public class OnceSendParameter : IOnceSendParameter<OnceSendParameter>
    {
        private readonly IParameter _parameter;
        private bool _shouldSend = true;
        private bool _frozen;
        private bool _sent;

        public OnceSendParameter(IParameter parameter)
        {
            _parameter = parameter;
        }

        public bool ShouldSend
        {
            get { return _shouldSend; }
            set
            {
                // After Freeze, sets are ignored and ShouldSend keeps its last value.
                if (!_frozen)
                    _shouldSend = value;
            }
        }

        public void Freeze()
        {
            _frozen = true;
        }

        /// <summary>
        /// The getter has a side effect: the first read while ShouldSend is true marks the
        /// parameter sent, and later reads give Nothing. A read while ShouldSend is false uses
        /// nothing up.
        /// </summary>
        public Maybe<IParameter> Value
        {
            get
            {
                if (!_shouldSend || _sent)
                    return Maybe<IParameter>.Nothing;
                _sent = true;
                return new Maybe<IParameter>(_parameter);
            }
        }
    }
}
