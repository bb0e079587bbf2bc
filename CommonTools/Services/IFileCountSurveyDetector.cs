namespace Common.Services
{
    // Tells whether the user's survey answer says they work with many files; handed in by the program.
    public interface IFileCountSurveyDetector
    {
        bool IsMultipleFilesSurveyDetect();
    }
}
