/*
 * An event hit made of t=event, then category, action and, if given, label, so ("Offer", "Show")
 * escapes to t=event&ec=Offer&ea=Show.
 */
using System.Collections.Generic;

namespace GAnalytics.Parameters.Events
{
    public class EventHit : ParameterSet
    {
        public EventHit(string category, string action, string label = null)
            : base(Pairs(category, action, label))
        {
        }

        private static IList<IParameter> Pairs(string category, string action, string label)
        {
            var pairs = new List<IParameter> { new Parameter("t", "event"), new Parameter("ec", category), new Parameter("ea", action) };
            // A null label leaves el out, but an empty label still adds el=.
            if (label != null)
                pairs.Add(new Parameter("el", label));
            return pairs;
        }
    }
}
