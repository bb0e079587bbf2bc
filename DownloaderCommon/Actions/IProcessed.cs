/*
 * Reports the amount processed so far and the current speed.
 */
namespace DownloaderCommon.Actions
{
    public interface IProcessed
    {
        
        double Processed { get; }
        double Speed { get;  }
        
    }
}
