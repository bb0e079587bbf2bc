namespace GAnalytics.Parameters
{
    // Protocol version, tracking id and client id: the pairs every hit starts with.
    public class RequiredParameters : ParameterSet
    {
        public RequiredParameters(string trackingId, string clientId)
            : base(new IParameter[] { new Parameter("v", "1"), new Parameter("tid", trackingId), new Parameter("cid", clientId) })
        {
        }
    }
}
