/*
 * Wraps a numeric download error code and maps it to an ErrorMessageCategory for display. Every
 * code carries bit 5 (value 32) plus low bits. 32 to 40 are public codes, 48 is Unknown, and 41 to
 * 47 and 49 are private codes reached only through ready-made instances. Equality is not
 * overridden here, unlike ConversionError, so == between two DownloadError objects compares
 * references.
 */
namespace DownloaderCommon.Errors
{
    public class DownloadError : IError
    {
        private const uint Namespace = 1 << 5;

        /// <summary>
        /// None is the marker bit alone, 32.
        /// </summary>
        public const uint None = 1 << 5;
        public const uint CannotSave = 1 << 5 | 1 << 0;
        public const uint CannotCreateDirectory = 1 << 5 | 1 << 1;
        public const uint NoVideoFound = 1 << 5 | 1 << 1 | 1 << 0;
        public const uint ConnectionProblems = 1 << 5 | 1 << 2;
        public const uint InternetNotConnected = 1 << 5 | 1 << 2 | 1 << 0;
        public const uint WrongProxy = 1 << 5 | 1 << 2 | 1 << 1;
        public const uint InitializationError = 1 << 5 | 1 << 2 | 1 << 1 | 1 << 0;
        public const uint NotEnoughFreeSpaceError = 1 << 5 | 1 << 3;
        public const uint Unknown = 1 << 5 | 1 << 4;

        /// <summary>
        /// These private codes set bit 3 above the marker; CreateFileCode is 32|8|1 = 41 and
        /// WriteToFileCode is 42.
        /// </summary>
        private const uint CreateFileCode = 1 << 5 | 1 << 3 | 1 << 0;
        private const uint WriteToFileCode = 1 << 5 | 1 << 3 | 1 << 1;
        private const uint ReadFromDownloadStreamCode = 1 << 5 | 1 << 3 | 1 << 1 | 1 << 0;
        private const uint CancelExceedCode = 1 << 5 | 1 << 3 | 1 << 2;
        private const uint DownloadProcessCode = 1 << 5 | 1 << 3 | 1 << 2 | 1 << 0;
        private const uint DataMissingCode = 1 << 5 | 1 << 3 | 1 << 2 | 1 << 1;
        private const uint OpenConnectionCode = 1 << 5 | 1 << 3 | 1 << 2 | 1 << 1 | 1 << 0;
        private const uint UndefinedCode = 1 << 5 | 1 << 4 | 1 << 0;

        // Handed out as errors (IError), so each is a DownloadError of its own.
        public static DownloadError CreateFile => CreateFileCode;
        /// <summary>
        /// Each read builds a new instance, so two reads of the same property are different
        /// objects; compare their Error values instead.
        /// </summary>
        public static DownloadError WriteToFile => WriteToFileCode;
        public static DownloadError ReadFromDownloadStream => ReadFromDownloadStreamCode;
        public static DownloadError CancelExceed => CancelExceedCode;
        public static DownloadError DownloadProcess => DownloadProcessCode;
        public static DownloadError DataMissing => DataMissingCode;
        public static DownloadError OpenConnection => OpenConnectionCode;
        public static DownloadError Undefined => UndefinedCode;

        public DownloadError(uint error) {
            Error = error;
        }

        public uint Error { get; set; }

        /// <summary>
        /// File-creation and write failures share CannotSave. Stream, process, missing-data and
        /// connection-opening failures all count as ConnectionProblems. CancelExceed (44),
        /// Undefined (49), None and Unknown fall through to Unknown.
        /// </summary>
        public ErrorMessageCategory GetMessageCategory()
        {
            switch (Error) 
            {
                case CannotSave:
                case CreateFileCode:
                case WriteToFileCode:
                    return ErrorMessageCategory.CannotSave;
                case CannotCreateDirectory: return ErrorMessageCategory.CannotCreateDirectory;
                case NoVideoFound: return ErrorMessageCategory.NoVideoFound;
                case ConnectionProblems:
                case InternetNotConnected: 
                case ReadFromDownloadStreamCode:
                case DownloadProcessCode:
                case DataMissingCode:
                case OpenConnectionCode:
                    return ErrorMessageCategory.ConnectionProblems;
                case WrongProxy: return ErrorMessageCategory.WrongProxy;
                case InitializationError: return ErrorMessageCategory.InitializationError;
                case NotEnoughFreeSpaceError: return ErrorMessageCategory.NotEnoughFreeSpaceError;
            }

            return ErrorMessageCategory.Unknown;
        }

        /// <summary>
        /// Lets a bare code stand where a DownloadError is expected; DownloadError e =
        /// DownloadError.NoVideoFound gives Error 35.
        /// </summary>
        public static implicit operator DownloadError(uint code)
        {
            return new DownloadError(code);
        }
    }
}
