using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Common.Tools.Web
{
    // Stamps the program's name and version on each request, as its User-Agent.
    public class ProgramIdentificatorHandler : DelegatingHandler
    {
        public ProgramIdentificatorHandler() : base(new HttpClientHandler())
        {
        }

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // GetEntryAssembly can return null, for instance under an unmanaged host, and the
            // executing assembly then names the program.
            var program = (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName();
            request.Headers.UserAgent.Add(new ProductInfoHeaderValue(program.Name, program.Version.ToString()));
            return base.SendAsync(request, cancellationToken);
        }
    }
}
