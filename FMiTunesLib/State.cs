/*
 * Result codes returned by every iTunesProcessor method: zero means success, and failures start at
 * 101.
 */
namespace FMiTunesLib
{
    public class State
    {
        public enum ErrorCode : long
        {
            ALL_RIGHT = 0,

            /// <summary>
            /// Later members count up from 101, so CAN_NOT_DETECT_ITUNES is 112.
            /// </summary>
            SOME_VAL_NOT_DEF = 101, CAN_NOT_ADD_TRACK, CAN_NOT_FIND_PLAYLIST, CAN_NOT_FIND_TRACK,
            CAN_NOT_DELETE_TRACK, CAN_NOT_CREATE_PLAYLIST, CAN_NOT_DELETE_PLAYLIST,
            CAN_NOT_GET_TRACK_NAMES, CAN_NOT_GET_PLAYLIST_NAMES, CAN_NOT_GET_TRACK_PROPERTIES,
            CAN_NOT_INITIALIZE_ITUNES, CAN_NOT_DETECT_ITUNES
        }
    }
}
