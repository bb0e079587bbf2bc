namespace DownloaderCommon.Errors
{
    public class DownloadError : IError
    {
        private const uint Namespace = 1 << 5;

        public const uint None = 1 << 5;
        public const uint CannotSave = 1 << 5 | 1 << 0;
        public const uint CannotCreateDirectory = 1 << 5 | 1 << 1;
        public const uint NoVideoFound = 1 << 5 | 1 << 1 | 1 << 0;
        public const uint ConnectionProblems = 1 << 5 | 1 << 2;
        public const uint InternetNotConnected = 1 << 5 | 1 << 2 | 1 << 0;
        public const uint WrongProxy = 1 << 5 | 1 << 2 | 1 << 1;
        public const uint InitlalizationError = 1 << 5 | 1 << 2 | 1 << 1 | 1 << 0;
        public const uint NotEnoughFreeSpaceError = 1 << 5 | 1 << 3;
        public const uint Unknown = 1 << 5 | 1 << 4;

        public DownloadError(uint error) {
            Error = error;
        }

        public uint Error { get; set; }

        public ErrorMessageCategory GetMessageCategory()
        {
            switch (Error) 
            {
                case CannotSave: return ErrorMessageCategory.CannotSave;
                case CannotCreateDirectory: return ErrorMessageCategory.CannotCreateDirectory;
                case NoVideoFound: return ErrorMessageCategory.NoVideoFound;
                case ConnectionProblems:
                case InternetNotConnected: 
                    return ErrorMessageCategory.ConnectionProblems;
                case WrongProxy: return ErrorMessageCategory.WrongProxy;
                case InitlalizationError: return ErrorMessageCategory.InitializationError;
                case NotEnoughFreeSpaceError: return ErrorMessageCategory.NotEnoughFreeSpaceError;
            }

            return ErrorMessageCategory.Unknown;
        }

        public static implicit operator DownloadError(uint code)
        {
            return new DownloadError(code);
        }
    }
}
