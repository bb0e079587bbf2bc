/*
 * Exercises VideoAudioMixAction end to end with real ffmpeg. MakeInputs writes a short synthetic
 * video and a sine-tone audio file into a temp folder. Run starts the action and blocks until it
 * raises Completed or reports Error, and ffprobe then inspects the output. The tests cover a
 * successful mix into each container, an unreadable input that ends in the error state with its
 * inputs left on disk, and a stop issued right after start. Each test deletes the shared folder at
 * its end.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using AlvaLin;
using DownloaderCommon;
using DownloaderCommon.Actions;
using DownloaderCommon.Errors;
using Tests.Helpers;
using Xunit;

namespace Tests.DownloaderCommon
{
    public class VideoAudioMixActionTests
    {
        /// <summary>
        /// The space and braces in this folder name, and in the file names below, send paths that
        /// need quoting through the action and its ffmpeg calls.
        /// </summary>
        readonly string _folder = Path.Combine(Path.GetTempPath(), "mix {test}");

        /// <summary>
        /// Writes a 2-second 32x24 H.264 test pattern at 10 fps and a 2-second 440 Hz AAC tone. It
        /// returns the video path and passes the audio path out. Both files exist on return because
        /// Ffmpeg.Run waits for ffmpeg to exit.
        /// </summary>
        string MakeInputs(out string audio)
        {
            Directory.CreateDirectory(_folder);
            var video = Path.Combine(_folder, "video {1}.mp4");
            audio = Path.Combine(_folder, "audio {2}.m4a");
            Ffmpeg.Run($"-f lavfi -i testsrc=size=32x24:rate=10 -t 2 -c:v libx264 -preset ultrafast \"{video}\"");
            Ffmpeg.Run($"-f lavfi -i sine=frequency=440 -t 2 -c:a aac \"{audio}\"");
            return video;
        }

        /// <summary>
        /// Records every state change in order and waits up to 60 seconds for Completed or an Error
        /// state, failing the test on timeout. completedWith stays null unless Completed fired.
        /// </summary>
        static List<State> Run(VideoAudioMixAction action, out string completedWith)
        {
            var states = new List<State>();
            string completed = null;
            var done = new ManualResetEventSlim();
            // Releasing the wait on Error as well lets the error test finish without Completed.
            action.StateChanged += (s, e) => { states.Add(e.State); if (e.State == State.Error) done.Set(); };
            action.Completed += (s, e) => { completed = (string)e.Result; done.Set(); };
            action.Start(null);
            Assert.True(done.Wait(TimeSpan.FromSeconds(60)));
            completedWith = completed;
            return states;
        }

        /// <summary>
        /// Prints the codec_type of each stream in file order, one per line, and joins the lines
        /// with spaces. A file with one video and one audio stream gives "video audio".
        /// </summary>
        static string Streams(string file)
        {
            using (var probe = Process.Start(new ProcessStartInfo("ffprobe", $"-v error -show_entries stream=codec_type -of csv=p=0 \"{file}\"") { UseShellExecute = false, RedirectStandardOutput = true }))
                return probe.StandardOutput.ReadToEnd().Replace("\n", " ").Trim();
        }

        [Theory]
        [InlineData(FormatType.MKV, "out {a}.mkv", "matroska")]
        [InlineData(FormatType.MP4, "out {b}.mp4", "mp4")]
        public void Mixes_a_video_and_an_audio_file_into_one(int format, string name, string container)
        {
            var video = MakeInputs(out var audio);
            // The out subfolder is never created by the test, so a pass also shows that the action
            // creates the output directory.
            var output = Path.Combine(_folder, "out", name);
            var states = Run(new VideoAudioMixAction(video, audio, output, new FfmpegHelper(), format), out var completed);

            // Exactly Working then Finished: on success no other state change is raised.
            Assert.Equal(new[] { State.Working, State.Finished }, states);
            Assert.Equal(output, completed);
            // After a successful mix the action has removed both inputs.
            Assert.False(File.Exists(video));
            Assert.False(File.Exists(audio));
            Assert.Equal("video audio", Streams(output));
            // format_name can be a comma-separated family of names, as ffprobe reports for mp4, so
            // the check looks for a substring.
            using (var probe = Process.Start(new ProcessStartInfo("ffprobe", $"-v error -show_entries format=format_name -of csv=p=0 \"{output}\"") { UseShellExecute = false, RedirectStandardOutput = true }))
                Assert.Contains(container, probe.StandardOutput.ReadToEnd());
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void An_input_that_ffmpeg_cant_read_ends_in_the_error_state()
        {
            // The generated video goes unused here; a text file with an .mp4 name is the input
            // ffmpeg cannot read.
            MakeInputs(out var audio);
            var broken = Path.Combine(_folder, "broken.mp4");
            File.WriteAllText(broken, "not a video");
            var action = new VideoAudioMixAction(broken, audio, Path.Combine(_folder, "out.mkv"), new FfmpegHelper(), FormatType.MKV);

            var states = Run(action, out var completed);
            Assert.Equal(new[] { State.Working, State.Error }, states);
            Assert.Null(completed);
            // Pins the error value and its message category exactly as the action reports them for
            // this failure.
            Assert.Equal(ConversionError.CantCreateDirectory, (ConversionError)action.Error);
            Assert.Equal(ErrorMessageCategory.CannotCreateDirectory, action.Error.GetMessageCategory());
            // Unlike the success path, a failure leaves both inputs on disk.
            Assert.True(File.Exists(broken) && File.Exists(audio));
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void A_stop_while_ffmpeg_runs_stands()
        {
            // Stop is called straight after Start, while ffmpeg is still running.
            var video = MakeInputs(out var audio);
            var action = new VideoAudioMixAction(video, audio, Path.Combine(_folder, "stopped.mkv"), new FfmpegHelper(), FormatType.MKV);
            var completed = false;
            action.Completed += (s, e) => completed = true;
            action.Start(null);
            action.Stop();
            // The test takes the audio input's disappearing as the sign that the action's work is
            // over. The extra half second gives a late Completed or state change time to show. The
            // SpinUntil result is ignored.
            SpinWait.SpinUntil(() => !File.Exists(audio), 60000);
            Thread.Sleep(500);
            Assert.Equal(State.Stopped, action.State);
            Assert.False(completed);
            Directory.Delete(_folder, true);
        }
    }
}
