/*
 * HtmlParser drives this contract: GenerateSite, then ParseSite with the current error, then it
 * reads Error, ErrorMessage and NeedToProcessSniffer.
 */
using AlvaLin;

namespace EvdaLor
{
    public interface ISiteParser
    {
        void GenerateSite();
        AbstractInfo ParseSite(uint error, string errorMessage);
        uint Error { get; }
        string ErrorMessage { get; }
        bool NeedToProcessSniffer();
        SiteID SiteID { get; }
        string Path();
    }
}
