using System;
using System.Net;
using System.Threading;
using AlvaLin;
using DownloaderCommon;
using DownloaderCommon.Actions;

namespace Examples
{
    public static partial class Program
    {
        static void RegisterDownloaderExamples()
        {
            // mix <video> <audio> <out>: joins the two files with ffmpeg (mkv or mp4, by the out file's extension)
            Commands["mix"] = args =>
            {
                var format = args[2].EndsWith(".mkv", StringComparison.OrdinalIgnoreCase) ? FormatType.MKV : FormatType.MP4;
                var action = new VideoAudioMixAction(args[0], args[1], args[2], new FfmpegHelper(), format);
                var done = new ManualResetEventSlim();
                action.StateChanged += (s, e) =>
                {
                    Console.WriteLine($"state: {e.State}" + (e.Error == null ? "" : $" ({e.Error.GetMessageCategory()})"));
                    if (e.State == State.Finished || e.State == State.Error) done.Set();
                };
                action.Completed += (s, e) => Console.WriteLine($"completed: {e.Result}");
                action.Start(null);
                done.Wait();
                Thread.Sleep(100);
            };

            // curl <url>: the page and the cookie jar, fetched through curl
            Commands["curl"] = args => Console.WriteLine(new CurlHelper().Start(args[0], new CookieCollection { new Cookie("example", "1") }, true));
        }
    }
}
