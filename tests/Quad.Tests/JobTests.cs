using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace Quad.Tests
{
    // One test a job, each through the main window as the program makes it
    public class JobTests
    {
        [Fact]
        public void Start_ClearsTheLcdShowsTheClockAndWritesDefaultSettings() => Rig.Run(rig =>
        {
            rig.Start();
            Assert.True(rig.Until(() => rig.Board("LCD2").StartsWith(DateTime.Now.ToShortDateString()), 10), "the date on LCD line 2");
            string clock = rig.Board("LCD2");
            Assert.True(rig.Until(() => rig.Board("LCD2") != clock, 5), "the clock moves on");
            Assert.Contains("LCD cleared", rig.BoardLog);
            Assert.Equal("COM1", rig.Saved<PIC.PicParams>("PICINI.xml").ComPort);
            Assert.Equal(4, rig.Saved<List<PipeLineButtons.PipeLineParams>>("PipelineParams.xml").Count);
            Assert.Empty(rig.Saved<List<Schedular.FileEntry>>("Index.xml"));
        });

        [Fact]
        public void SecondStart_ShowsApplicationAlreadyRunningAndEnds() => Rig.Run(rig =>
        {
            using (Process first = rig.Launch())
            {
                Assert.True(rig.Until(() => rig.Board("LCD2") != "", 30), "the first start shows the clock");
                using (Process second = rig.Launch())
                {
                    Assert.False(second.WaitForExit(5000), "the second start waits at its message");
                    Process.Start("xdotool", "key Return").WaitForExit();
                    Assert.True(second.WaitForExit(10000), "the second start ends once answered");
                    Assert.Equal(0, second.ExitCode);
                }
                Assert.Single(rig.BoardLog.Split('\n').Where(l => l == "LCD cleared"));
                Assert.False(first.HasExited);
                first.Kill();
            }
        });

        [Fact]
        public void Settings_AreReadFromPicIniAndAnUnreadableFileGivesDefaults()
        {
            Rig.Run(rig =>
            {
                rig.Settings(period: 2, prefix: "Survey", port: "PICPORT");
                PIC.PicParams settings = rig.Start().myPIC.picParams;
                Assert.True(rig.Until(() => rig.Board("LCD2") != "", 5), "the clock on the port that PICINI.xml names");
                Assert.Equal(2, settings.SchedularPeriod);
                Assert.Equal("Survey", settings.PipelineParams.Prefix);
                Assert.Equal(rig.Export, settings.PipelineParams.Path);
            }, port: "PICPORT");
            Rig.Run(rig =>
            {
                File.WriteAllText(Path.Combine(rig.Folder, "c:", "PICINI.xml"), "<PicParams><SchedularPeriod>x");
                Assert.Equal(new[] { "Error in reading INI file - Default values loaded" }, rig.Answering(() => rig.Start()));
                Assert.True(rig.Until(() => rig.Board("LCD2") != "", 5), "the clock on the default port");
                Assert.Equal(6, rig.Saved<PIC.PicParams>("PICINI.xml").SchedularPeriod);
            });
        }

        [Fact]
        public void CameraSelection_CyclesThroughTheChannelsAndIsRestoredAtStart() => Rig.Run(rig =>
        {
            PipeLineButtons buttons = rig.Start().pipeLineButtons1;
            var seen = new List<string>();
            for (int i = 0; i < 5; i++)
            {
                buttons.b_Port.PerformClick();
                seen.Add(buttons.b_Port.Text);
            }
            Assert.Equal(new[] { "Channel 1", "Channel 2", "Channel 3", "Channel 4", "N/A" }, seen);
            buttons.b_Aux.PerformClick();
            buttons.b_Aux.PerformClick();
            buttons.b_LockChans.Checked = true;

            // as the next start makes it
            buttons = new PipeLineButtons();
            Assert.Equal("Channel 2", buttons.b_Aux.Text);
            Assert.Equal("N/A", buttons.b_Port.Text);
            File.WriteAllText(Path.Combine(rig.Folder, "c:", "PipelineParams.xml"), "<ArrayOfPipeLineParams>");
            Assert.Equal(new[] { "Error in reading Index.xml file - Default values loaded" }, rig.Answering(() => buttons = new PipeLineButtons()));
            Assert.Equal("N/A", buttons.b_Aux.Text);
        });

        [Fact]
        public void LockChannels_RefusesTwoCamerasOnOneChannelAndSavesAGoodChoice() => Rig.Run(rig =>
        {
            PipeLineButtons buttons = rig.Start().pipeLineButtons1;
            buttons.b_Port.PerformClick();
            buttons.b_Centre.PerformClick();
            Assert.Equal(new[] { "Multiple Allocation of Channels try again" }, rig.Answering(() => buttons.b_LockChans.Checked = true));
            Assert.False(buttons.b_LockChans.Checked);
            Assert.True(buttons.b_Centre.Enabled);
            Assert.False(buttons.b_Start.Enabled);

            buttons.b_Centre.PerformClick();
            Assert.Empty(rig.Answering(() => buttons.b_LockChans.Checked = true));
            Assert.False(buttons.b_Centre.Enabled);
            Assert.True(buttons.b_CheckConnections.Enabled && buttons.b_Start.Enabled && buttons.b_Stop.Enabled);
            var saved = rig.Saved<List<PipeLineButtons.PipeLineParams>>("PipelineParams.xml");
            Assert.Equal(PipeLineButtons.lclChannelAssigments.Channel2, saved.Single(p => p.LclSource == PipeLineButtons.lclVIdeoSources.Centre).LclAssingments);

            buttons.b_LockChans.Checked = false;
            Assert.True(buttons.b_Centre.Enabled);
            Assert.False(buttons.b_Start.Enabled || buttons.b_Stop.Enabled || buttons.b_CheckConnections.Enabled);
        });

        [Fact]
        public void TestConnections_FindsTheRecorderOnOneChannelAndNotOnAnother()
        {
            Rig.Run(rig =>
            {
                rig.Record(1, "150325093000.mpg", 1000);
                MainApp app = rig.Start();
                PipeLineButtons buttons = app.pipeLineButtons1;
                buttons.b_Port.PerformClick();
                buttons.b_Centre.PerformClick();
                buttons.b_Centre.PerformClick();
                buttons.b_LockChans.Checked = true;
                buttons.b_CheckConnections.PerformClick();

                Assert.True(rig.Until(() => app.Status.Text == "Status: Connecting in 10", 10), "the countdown");
                Assert.Equal("1", rig.Board("USB"));
                Assert.Equal("1", rig.Board("LED"));
                Assert.Equal("Manual Mode", rig.Board("LCD1").Trim());
                Assert.True(rig.Until(() => rig.Commentary.Contains("Could not find"), 40), "channel 2 tried");
                Assert.Contains(" 73fifty found on Channel  1- (Port)", rig.Commentary);
                Assert.Contains(" Could not find 73fifty on Channel  2- (Centre)", rig.Commentary);
                Assert.Equal("Connection Error !!!", app.ManStatus.Text);
                Assert.True(rig.Until(() => buttons.b_Centre.BackColor == app.ColorFailedToConnect, 2), "Centre's colour");
                Assert.Equal(app.ColorConnected, buttons.b_Port.BackColor);
            });
            // Start, given back after the first channel, ends the sequence with one message; the
            // schedule goes on to its own channel
            Rig.Run(rig =>
            {
                rig.Settings();
                MainApp app = rig.Start();
                PipeLineButtons buttons = app.pipeLineButtons1;
                buttons.b_Port.PerformClick();
                buttons.b_Port.PerformClick();
                buttons.b_LockChans.Checked = true;
                buttons.b_CheckConnections.PerformClick();
                Assert.True(rig.Until(() => buttons.b_Start.Enabled, 5), "Start given back");
                List<string> messages = rig.Answering(() =>
                {
                    buttons.b_Start.PerformClick();
                    Assert.True(rig.Until(() => rig.Commentary.Contains("Schedule Complete at"), 30), "the schedule's channel is answered");
                    rig.Until(() => false, 4);
                });
                Assert.Equal(new[] { "Auto Mode Running Manual Channel Operation Disabled" }, messages);
            });
        }

        [Fact]
        public void Start_ExportsTheAssignedChannelsAndThenOnlyNewFiles() => Rig.Run(rig =>
        {
            string video = rig.Record(1, "150325093000.mpg", 300000);
            string image = rig.Record(1, "150325093005.jpg", 20000);
            rig.Record(3, "160325101500.mpg", 1000);
            rig.Settings(period: 1, prefix: "KP12");
            MainApp app = rig.Start();
            PipeLineButtons buttons = app.pipeLineButtons1;
            buttons.b_Port.PerformClick();
            buttons.b_Starboard.PerformClick();
            buttons.b_Starboard.PerformClick();
            for (int i = 0; i < 3; i++)
                buttons.b_Centre.PerformClick();
            buttons.b_LockChans.Checked = true;
            buttons.b_Start.PerformClick();

            Assert.True(app.DriveStatus.Visible && app.DriveLabels.Text.Contains("Free"));
            Assert.Equal("1 2 3", rig.Board("POWER"));
            Assert.True(rig.Until(() => rig.Commentary.Contains("Schedule Complete for this Cycle"), 70), "the first cycle ends");
            Assert.Contains("LCD line 1: Auto Mode", rig.BoardLog);
            Assert.Contains("LCD line 1: Processing Chan 3", rig.BoardLog);
            Assert.Contains("Could not find 73fifty on Channel  2- (Starboard)", rig.Commentary);
            Assert.Equal(File.ReadAllBytes(video), File.ReadAllBytes(rig.Export + "2025-0315-093000-KP12-Port.mpg"));
            Assert.Equal(File.ReadAllBytes(image), File.ReadAllBytes(rig.Export + "2025-0315-093005-KP12-Port.jpg"));
            Assert.True(File.Exists(rig.Export + "2025-0316-101500-KP12-Centre.mpg"));
            Assert.Equal(3, rig.Saved<List<Schedular.FileEntry>>("Index.xml").Count(f => f.Exported));
            Assert.Contains("150325093005 transfer Passed", app.resultstextText);
            Assert.Equal("0", rig.Board("USB"));

            Assert.True(rig.Until(() => app.Status.Text == "Next Schedular Period in 00:00:58", 5), "the countdown to the next cycle");
            rig.Record(1, "150325094000.mpg", 1000);
            app.myShed.schedsecs = 58;
            Assert.True(rig.Until(() => rig.Commentary.Split(new[] { "Schedule Complete for this Cycle" }, 0).Length == 3, 70), "the second cycle ends");
            Assert.Equal(4, Directory.GetFiles(rig.Export).Length);
            Assert.True(File.Exists(rig.Export + "2025-0315-094000-KP12-Port.mpg"));
            Assert.Contains("No New Files on Channel  3- (Centre)", rig.Commentary);
        });

        [Fact]
        public void Stop_DisablesAWaitingScheduleAndEndsARunningOneAfterTheCurrentFile() => Rig.Run(rig =>
        {
            rig.Record(1, "150325093000.mpg", 1000);
            rig.Record(1, "150325094000.mpg", 1000);
            rig.Settings(period: 1);
            MainApp app = rig.Start();
            PipeLineButtons buttons = app.pipeLineButtons1;
            buttons.b_LockChans.Checked = true;
            buttons.b_Start.PerformClick();
            buttons.b_Stop.PerformClick();
            Assert.Contains("Schedular Found in Waiting to Run State", rig.Commentary);
            Assert.False(app.myShed.SchedularEnabled || app.myShed.SchedTimer.Enabled);
            Assert.True(buttons.b_Start.Enabled && buttons.b_LockChans.Enabled && !buttons.b_Stop.Enabled);
            Assert.Equal("0", rig.Board("USB"));

            buttons.b_LockChans.Checked = false;
            buttons.b_Port.PerformClick();
            buttons.b_LockChans.Checked = true;
            buttons.b_Start.PerformClick();
            Assert.True(rig.Until(() => app.Status.Text == "Status: Connecting in 10", 10), "the schedule runs");
            buttons.b_Stop.PerformClick();
            Assert.Contains("Waiting for current file transfer to complete", rig.Commentary);
            Assert.False(buttons.b_Start.Enabled);
            Assert.True(rig.Until(() => rig.Commentary.Contains("Schedule Exited"), 20), "the schedule ends");
            Assert.Equal(new[] { rig.Export + "2025-0315-093000-KP12-Port.mpg" }, Directory.GetFiles(rig.Export));
            Assert.True(buttons.b_Start.Enabled && buttons.b_LockChans.Enabled && !buttons.b_Stop.Enabled);

            // a stop waiting on a channel without its recorder ends there too
            buttons.b_LockChans.Checked = false;
            buttons.b_Port.PerformClick();
            buttons.b_LockChans.Checked = true;
            buttons.b_Start.PerformClick();
            Assert.True(rig.Until(() => app.Status.Text == "Status: Connecting in 10", 10), "the schedule runs again");
            buttons.b_Stop.PerformClick();
            Assert.True(rig.Until(() => buttons.b_Start.Enabled, 20), "Start given back");
            Assert.Contains("Could not find 73fifty on Channel  2- (Port)", rig.Commentary);
            Assert.Contains("Schedule Exited", rig.Commentary);
            Assert.DoesNotContain("Transfer Complete", rig.Commentary);
        });

        [Fact]
        public void RecorderCalls_DeleteFilesOnTheRecorderAndAddFileKeepsNamesOnce() => Rig.Run(rig =>
        {
            string video = rig.Record(2, "150325093000.mpg", 1000);
            string image = rig.Record(2, "150325093005.jpg", 1000);
            MainApp app = rig.Start();
            app.myPIC.TryUSB_Port(2);
            Assert.True(rig.Until(() => rig.Board("USB") == "2", 5), "the recorder on the USB");
            Assert.Equal(1, app.my73Fifty.DeleteVideoFile("150325093000"));
            Assert.False(File.Exists(video));
            Assert.Equal(0, app.my73Fifty.DeleteVideoFile("150325093000"));
            Assert.Equal(1, app.my73Fifty.DeleteImageFile("150325093005"));
            Assert.False(File.Exists(image));
            Assert.Equal(0, app.my73Fifty.DeleteImageFile("150325093005"));

            Assert.True(app.myShed.AddFile("150325093000", "15/03/2025", 1));
            Assert.False(app.myShed.AddFile("150325093000", "16/03/2025", 2));
            Assert.Equal("150325093000", rig.Saved<List<Schedular.FileEntry>>("Index.xml").Single().FileName);
        });

        [Fact]
        public void Error_APortThatCannotBeOpenedIsWrittenToTheErrorFileAndEndsTheProgram() => Rig.Run(rig =>
        {
            using (Process quad = rig.Launch())
                Assert.True(quad.WaitForExit(30000), "the program ends");
            Assert.StartsWith("ERROR:\tPIC(MainApp mapp)\t", File.ReadAllText(Path.Combine(rig.Folder, "c:", "ErrorLog.txt")));
        }, port: null);
    }
}
