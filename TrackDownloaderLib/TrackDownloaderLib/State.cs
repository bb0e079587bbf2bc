/*
 * Error codes for AudioTableParser and TrackDownloader: ALL_RIGTH (0) means success, and every
 * other value names the failing step, from fetching bytes or length through parsing to thread
 * setup and position calculation.
 */
namespace TrackDownloaderLib
{
    public class State
    {
        public enum ErrorCode : int
        {
            ALL_RIGTH = 0,
            VAL_NOT_DEF = 1,

            CAN_NOT_GET_BYTES_FROM_SERVER = 2,
            CAN_NOT_GET_BYTES_FROM_DISK = 3,

            CAN_NOT_GET_FILE_LENGTH_FROM_SERVER = 4,
            CAN_NOT_GET_FILE_LENGTH_FROM_DISK = 5,
            LENGTH_FINDING_FATAL_ERROR = 6,
            SMALL_FILE_LENGTH_ERROR = 7,

            CAN_NOT_PARSE_META_DATA = 8,
            PARSING_META_DATA_FATAL_ERROR = 9,

            CAN_NOT_CONFIG_THREADS = 10,

            CAN_NOT_CALC_NEW_POSITIONS = 11
        }
    }
}
