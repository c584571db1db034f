using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Quad
{
    public partial class MainApp : Form
    {
        public StreamWriter ERR_FILE;
        public PIC myPIC;
        public _3fifty my73Fifty;
        public Schedular myShed;

        // The schedular's own list: the transfer thread locks it while it adds lines here
        public List<string> CommentaryList;

        // This window is the pipeline schedule's, so commentary names the cameras
        public bool PipelineSchedSelected = true;

        // Written by the schedule and the transfer thread, shown by timer1
        public bool BlockTransferActive = false;
        public string OverallText = "";
        public string CurrentText = "";
        public string resultstextText = "";
        public short FileTransferProgValue = 0;
        public int NoFilesTransferredProgValue = 0;

        public Color ColorActive = Color.LimeGreen;
        public Color ColorConnected = Color.Yellow;
        public Color ColorFailedToConnect = Color.Red;
        public Color ColorUnconnected = SystemColors.Control;

        public MainApp()
        {
            ERR_FILE = new StreamWriter("c://ErrorLog.txt", true);
            InitializeComponent();
            myPIC = new PIC(this);
            my73Fifty = new _3fifty(this);
            myShed = new Schedular(ref myPIC, ref my73Fifty);
            myShed.CommentaryUpdate += new EventHandler(myShed_CommentaryUpdate);
            CommentaryList = myShed.CommentaryList;
            pipeLineButtons1.SetMainAppRef(this);
        }

        public void AppendToCommentary(string Comment)
        {
            PipelineCommentary.AppendText(Comment);
        }

        public bool ConnectingUnderway()
        {
            return Array.IndexOf(myPIC.picParams.USBConnections, PIC.USBState.Querying) >= 0;
        }

        public void SetupHardDriveStatus()
        {
            DriveInfo drive = new DriveInfo(Path.GetPathRoot(myPIC.picParams.PipelineParams.Path));
            long used = drive.TotalSize - drive.TotalFreeSpace;
            DriveStatus.Value = (int)(100 * used / drive.TotalSize);
            DriveLabels.Text = "Used: " + (used >> 20) + " MB   Free: " + (drive.AvailableFreeSpace >> 20) + " MB";
        }

        private void myShed_CommentaryUpdate(object sender, EventArgs e)
        {
            ShowCommentary();
        }

        private void ShowCommentary()
        {
            lock (CommentaryList)
            {
                foreach (string Comment in CommentaryList)
                {
                    AppendToCommentary(PipelineSchedSelected ? pipeLineButtons1.TranslateChannelRefsToPipelineOnes(Comment) : Comment);
                }
                CommentaryList.Clear();
            }
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            Current.Text = CurrentText;
            Overall.Text = OverallText;
            FileTransferProg.Value = FileTransferProgValue;
            NoFilesTransferredProg.Value = NoFilesTransferredProgValue;
            resultstext.Text = resultstextText;
            ShowCommentary();

            // The transfer thread has ended: move on to the next channel
            if (myShed.BlockTransferJustCompleted && !BlockTransferActive)
            {
                myShed.BlockTransferJustCompleted = false;
                myShed.Continue();
            }

            // then allow buttons to enable
            if (myShed.toggleButtons)
            {
                myShed.toggleButtons = false;
                pipeLineButtons1.b_Start.Image = Quad.Properties.Resources.REC2;
                pipeLineButtons1.b_Stop.Image = Quad.Properties.Resources.STOP;
                pipeLineButtons1.b_Start.Enabled = true;
                pipeLineButtons1.b_LockChans.Enabled = true;
                pipeLineButtons1.b_Stop.Enabled = false;
            }
        }
    }
}
