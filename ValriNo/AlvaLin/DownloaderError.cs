/*
 * Downloader error codes in the 0x10 range, with a wrapper that any uint converts into implicitly;
 * m_error is 0 for an instance built without a code.
 */
namespace AlvaLin
{
	public class DownloaderError
	{
		public const uint Namespace = 0x10;
		public const uint CannotCreateDirectory = 0x11;
		public const uint CannotOpenFile = 0x12;
		public const uint CannotGetRemoteFileInfo = 0x13;
		public const uint TrackDownloadParsingError = 0x15;
		public const uint NotEnoughFreeSpaceError = 0x16;
		public const uint UnknownError = 0x17;
		
		public uint m_error = 0;
		
		public static implicit operator DownloaderError (uint code)
		{
			return new DownloaderError() { m_error = code };
		}
	}
}
