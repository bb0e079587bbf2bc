/*
 * Lists distinct failure kinds, named by stage: page decipher extraction, video-info requests,
 * empty format maps and parsing.
 */
namespace Common.Tools
{
    public enum YoutubeIssueTypes
    {
        ExtractPageRelevantDecipherFailure,
        GetVideoInfoAuthNeeded,
        GetVideoInfoFileNotFound,
        GetVideoInfoLoginNotCorresponded,
        FmtMapIsEmpty,
        ParsingError,
        AdaptiveFmtMapIsEmpty,
        PlayerResponseAndFmtMapIsEmpty
    }
}
