/*
 * Combines state, start/stop control and progress reporting with temporary file paths.
 */
using System.Collections.Generic;

namespace DownloaderCommon.Actions
{
    public interface IAction: IStatefulProcess, IPlayable, IProgressable
    {
        List<string> TempPathes { get; }
    }
}
