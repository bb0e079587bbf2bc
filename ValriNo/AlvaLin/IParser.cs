/*
 * Parser contract: Open, Cancel or Close, then read error, completion, site and the resulting
 * info.
 */
namespace AlvaLin
{
	public interface IParser
	{
		void Open();
		void Cancel();
		void Close();

		uint Error { get; }
		string ErrorMessage { get; }
		bool isCompleted { get; }
		SiteID CurrentSite { get; }
	    AbstractInfo MediaInfo { get; }
	}
}
