/*
 * Reports progress through an event and a property, plus estimated remaining time.
 */
using System;

namespace DownloaderCommon.Actions
{
    public interface IProgressable
    {
        event ProgressChangedEventHandler ProgressChanged;

        double Progress { get; }

        TimeSpan EstimatedTime { get; } 
    }
}
