/*
 * Each test drives the main form through a rig and waits on its commentary or status text with a
 * timeout. The tests cover the scheduler countdown, the camera tags added to commentary, and how
 * failed transfers are handled. Recordings and settings are set on the rig before Start builds the
 * form, and channels are locked before Start is clicked.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace Quad.Tests
{
    // The rules that the jobs rest on
    public class RuleTests
    {
        [Fact]
        public void Countdown_ShowsHoursMinutesAndSecondsAndStartsTheScheduleAtThePeriod() => Rig.Run(rig =>
        {
            rig.Settings(period: 125);
            MainApp app = rig.Start();
            app.pipeLineButtons1.b_LockChans.Checked = true;
            app.pipeLineButtons1.b_Start.PerformClick();
            Assert.Contains("No Active Channels Found - ! Schedular Shut Down", rig.Commentary);
            // A 125-minute period is 7500 seconds, so one tick after starting the status reads 2
            // h, 4 min (125 − 120) and 59 s.
            Assert.True(rig.Until(() => app.Status.Text == "Next Schedular Period in 02:04:59", 3), "the countdown");
            Assert.Equal(app.Status.Text, app.PipelineStatus.Text);
            // This sets the count to 7499, one second short of the period, so the next tick should
            // start the schedule without a two-hour wait.
            app.myShed.schedsecs = 125 * 60 - 1;
            Assert.True(rig.Until(() => rig.Commentary.Contains("Starting the Schedule"), 3), "the schedule starts at the period");
            Assert.Contains("Schedular Timer Firing", rig.Commentary);
            // Once the schedule fires, the countdown restarts from the full period.
            Assert.True(rig.Until(() => app.Status.Text == "Next Schedular Period in 02:04:59", 3), "the count starts again");
        });

        [Fact]
        public void Commentary_NamesTheCameraOfAChannelWhileThePipelineScheduleIsSelected() => Rig.Run(rig =>
        {
            MainApp app = rig.Start();
            // Aux picks the camera name that tags channel 1. Channel 4 shows N/A, a message with
            // no channel gets no tag, and tagging stops once the pipeline schedule is deselected.
            app.pipeLineButtons1.b_Aux.PerformClick();
            app.myShed.SendCommentary("Attempting to Connect to Channel  1");
            app.myShed.SendCommentary("No New Files on Channel  4");
            app.myShed.SendCommentary("No Active Channels Found");
            app.PipelineSchedSelected = false;
            app.myShed.SendCommentary("Started Processing Channel  1");
            // Splitting on CR and LF and dropping empty entries leaves one entry per commentary
            // message.
            Assert.Equal(new[] { "Attempting to Connect to Channel  1- (Aux)", "No New Files on Channel  4- (N/A)", "No Active Channels Found", "Started Processing Channel  1" },
                rig.Commentary.Split('\r', '\n').Where(l => l != ""));
        });

        [Fact]
        public void Transfer_ARecordingTooLargeForTheFreeSpaceIsRefusedAndLeftOutOfTheIndex()
        {
            Rig.Run(rig =>
            {
                // A size of 1L << 42 bytes (4 TiB) is far larger than the free space, so only the
                // image can be stored.
                rig.Record(1, "150325093000.mpg", 1L << 42);
                rig.Record(1, "150325093005.jpg", 1000);
                rig.Settings(period: 1);
                MainApp app = rig.Start();
                app.pipeLineButtons1.b_Port.PerformClick();
                app.pipeLineButtons1.b_LockChans.Checked = true;
                app.pipeLineButtons1.b_Start.PerformClick();
                List<string> messages = rig.Answering(() => Assert.True(rig.Until(() => rig.Commentary.Contains("Schedule Complete for this Cycle"), 40), "the cycle ends"));
                Assert.Equal(new[] { "Disc Out Of Memory Failure" }, messages);
                Assert.Contains("Transfer of file 150325093000 failed", rig.Commentary);
                // The refused video leaves no entry in the saved index.
                Assert.Equal(new[] { "150325093005" }, rig.Saved<List<Schedular.FileEntry>>("Index.xml").Select(f => f.FileName));
            });
            // An image gone from the recorder once listed fails; no other image is copied in its name
            Rig.Run(rig =>
            {
                // The 100 MiB video takes long enough to copy that the image can be deleted from
                // the recorder while the copy is still running.
                rig.Record(1, "150325093000.mpg", 100 << 20);
                string gone = rig.Record(1, "150325093005.jpg", 1000);
                rig.Record(1, "150325093010.jpg", 2000);
                rig.Settings(period: 1);
                MainApp app = rig.Start();
                app.pipeLineButtons1.b_Port.PerformClick();
                app.pipeLineButtons1.b_LockChans.Checked = true;
                app.pipeLineButtons1.b_Start.PerformClick();
                Assert.True(rig.Until(() => app.CurrentText.Contains("150325093000"), 30), "the video is being copied");
                File.Delete(gone);
                Assert.True(rig.Until(() => rig.Commentary.Contains("Schedule Complete for this Cycle"), 40), "the cycle ends");
                Assert.Contains("150325093005 transfer Failed", app.resultstextText);
                // The deleted image must not be exported, while the image after it still is.
                Assert.False(File.Exists(rig.Export + "2025-0315-093005-KP12-Port.jpg"));
                Assert.True(File.Exists(rig.Export + "2025-0315-093010-KP12-Port.jpg"));
            });
        }
    }
}
