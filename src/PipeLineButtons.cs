/*
 * Provides a panel that routes four camera positions (Aux, Port, Centre, Starboard) to video
 * channels, saves that routing as XML, and drives recording start/stop and connection tests
 * through the MainApp held in srcApp. Clicking a position button cycles its channel in
 * pipeLineParams. Locking rejects duplicate channels, saves the list, and enables the test and
 * start buttons. Start and Stop set the scheduler flags on srcApp.myShed and switch pipeline
 * channels on or off. ButtonTimer repaints each mapped button from the USB states, TestConnectSeq
 * tests channels 1 to PIC.CHANCNT one per tick, and ChanToPipeCamera and
 * TranslateChannelRefsToPipelineOnes turn channel numbers into position names.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.IO;
using System.Drawing;
using Quad;

namespace Quad
{
    public partial class PipeLineButtons : UserControl
    {

        /// <summary>
        /// Display state of a channel's button, rebuilt on each ButtonTimer tick from the matching
        /// PIC.USBState. Unconnected never comes out of that mapping, but it is the default (0)
        /// that every array element holds until the first tick sets it.
        /// </summary>
        private enum LclButtonState { Unconnected, TryingToConnect, Connected, Active,unknown, FailedToConnect };
        
        private Image start_image;
        private Image stop_image;

        /// <summary>
        /// Indexed by 0-based channel number, the same index that getButton and USBConnections use.
        /// </summary>
        private LclButtonState[] ButtonStates = new LclButtonState[PIC.CHANCNT];

               
        /// <summary>
        /// 1-based channel that the next TestConnectSeq tick passes to TryUSB_Port.
        /// b_CheckConnections_Click resets it to 1.
        /// </summary>
        private int Curr_Channel;

        /// <summary>
        /// Counts TryingToConnect repaints so the status text shows 0 to 11 trailing dots. It is
        /// reset to 0 each time a test step starts.
        /// </summary>
        uint dotCounter;

        public MainApp srcApp;

        /// <summary>
        /// Every click and timer handler dereferences srcApp, so this must be called before the
        /// control is used.
        /// </summary>
        public void SetMainAppRef(MainApp mapp)
        {
            srcApp = mapp;
        }

        


        /// <summary>
        /// Channel values are 0-based, so Channel1 to Channel4 line up with indices 0 to 3 in
        /// getButton, ChanToPipeCamera and DuplicateButtonsFound. Because Channel1 is 0, a default
        /// PipeLineParams reads as assigned to Channel1.
        /// </summary>
        public enum lclChannelAssigments { Unassigned = -1, Channel1 = 0, Channel2 = 1, Channel3 = 2, Channel4 = 3 };

        /// <summary>
        /// NULL is 0, so a default PipeLineParams has no source; getButton and ChanToPipeCamera
        /// depend on that to report no match.
        /// </summary>
        public enum lclVIdeoSources { NULL = 0, Aux = 1, Port = 2, Centre = 3, Starboard = 4 };

        /// <summary>
        /// One camera position and the channel it is routed to. The list holds one per position and
        /// is what gets serialized to the XML file.
        /// </summary>
        public struct PipeLineParams

        {
          public lclVIdeoSources LclSource;
          public lclChannelAssigments LclAssingments;
        }
        
        /// <summary>
        /// Fixed location of the saved routing. It is read at construction and rewritten on lock,
        /// on a load failure and when the file is absent.
        /// </summary>
        string lclParamsFile = "c://PipelineParams.xml";



        /// <summary>
        /// The order is not fixed, because SelectNextChannel moves each edited entry to the end, so
        /// every lookup scans the whole list.
        /// </summary>
        List<PipeLineParams> pipeLineParams = new List<PipeLineParams>();




        
        public PipeLineButtons()
        {

            InitializeComponent();

            // Selectors start enabled with start, stop and test disabled, so recording cannot
            // begin until the channels are locked.
            EnableSelectors();

            FileInfo myFile = new FileInfo(lclParamsFile);

            // An existing file is loaded; otherwise the four Unassigned defaults are built and
            // saved so the next start finds a file.
            if (myFile.Exists)
            {
                FileToList(); 
            }
            else 
            {
                SetDefaults();
                ListToFile(); 
            }

            // Button captions are set only after the list is ready, replacing the designer's N/A
            // placeholders.
            Update_Labels();

        }


        /// <summary>
        /// Writes each position button's caption from its assignment; for example, an entry {Port,
        /// Channel3} puts "Channel 3" on b_Port. Entries whose source is NULL match no case and
        /// change no button.
        /// </summary>
        private void Update_Labels()
        {

            string tmp="";

            foreach (PipeLineParams params1 in pipeLineParams)
            {
                switch (params1.LclAssingments)
                {
                    case lclChannelAssigments.Unassigned: { tmp = "N/A"; } break;
                    case lclChannelAssigments.Channel1: { tmp = "Channel 1"; } break;
                    case lclChannelAssigments.Channel2: { tmp = "Channel 2"; } break;
                    case lclChannelAssigments.Channel3: { tmp = "Channel 3"; } break;
                    case lclChannelAssigments.Channel4: { tmp = "Channel 4"; } break;

                }

                switch (params1.LclSource)
                {
                    case lclVIdeoSources.Aux:{b_Aux.Text=tmp;b_Aux.Refresh();} break;
                    case lclVIdeoSources.Centre: { b_Centre.Text = tmp; b_Centre.Refresh(); } break;
                    case lclVIdeoSources.Port: { b_Port.Text = tmp; b_Port.Refresh(); } break;
                    case lclVIdeoSources.Starboard: { b_Starboard.Text = tmp; b_Starboard.Refresh(); } break;
                }
            }
        }



        private void FileToList()
        {
            FileStream CreateStream; ;

            // Creates or truncates tmp1.xml in the temp folder and closes it at once; the variable
            // is then reused for the params file.
            CreateStream = new FileStream(Path.Combine(Path.GetTempPath(), "tmp1.xml"), FileMode.Create);
            try
            {
                CreateStream.Close();

                CreateStream = new FileStream(lclParamsFile, FileMode.Open);

                XmlSerializer reader = new XmlSerializer(typeof(List<PipeLineParams>));

                // Replaces the whole in-memory list with what the file holds.
                pipeLineParams = (List<PipeLineParams>)reader.Deserialize(CreateStream);

                CreateStream.Close();
            }
            catch (Exception)
            {
                MessageBox.Show("Error in reading Index.xml file - Default values loaded", "INIT FILE ERROR", MessageBoxButtons.OK);
                // Any failure to open or parse ends here. The open stream is closed first, which
                // matters because ListToFile then reopens the same path to write the defaults.
                CreateStream.Close();
                SetDefaults();
                ListToFile();
            }
        }

        private void ListToFile()
        {
            // StreamWriter creates the file or overwrites it, so earlier content is replaced by
            // the current list.
            TextWriter CreateStream = new StreamWriter(lclParamsFile);
            XmlSerializer writer = new XmlSerializer(typeof(List<PipeLineParams>));

            writer.Serialize(CreateStream, pipeLineParams);
            CreateStream.Close();
        }


        /// <summary>
        /// Builds one Unassigned entry per position in the order Aux, Port, Centre, Starboard.
        /// Reusing params1 works because PipeLineParams is a struct, so each Add stores its own
        /// copy.
        /// </summary>
        public void SetDefaults()
        {
            
            pipeLineParams.Clear();

            PipeLineParams params1=new PipeLineParams();
            params1.LclSource = lclVIdeoSources.Aux;
            params1.LclAssingments=lclChannelAssigments.Unassigned;
            pipeLineParams.Add(params1);
            params1.LclSource = lclVIdeoSources.Port;
            params1.LclAssingments = lclChannelAssigments.Unassigned;
            pipeLineParams.Add(params1); 
            params1.LclSource = lclVIdeoSources.Centre;
            params1.LclAssingments = lclChannelAssigments.Unassigned;
            pipeLineParams.Add(params1); 
            params1.LclSource = lclVIdeoSources.Starboard;
            params1.LclAssingments = lclChannelAssigments.Unassigned;
            pipeLineParams.Add(params1);


        }

        /// <summary>
        /// Advances a position one step round the cycle N/A → Channel 1 → 2 → 3 → 4 → N/A and
        /// returns the new caption. The entry is a struct, so it is removed, changed as a local
        /// copy and added back at the end of the list; editing the copy alone would leave the
        /// stored value unchanged.
        /// </summary>
        string SelectNextChannel(lclVIdeoSources VIdeoSources)
        {

            string tmp="";

            // If no entry has this source, Find returns a default struct (source NULL, Channel1)
            // and Remove finds nothing. An entry with source NULL assigned to Channel 2 is then
            // added.
            PipeLineParams currparams=pipeLineParams.Find(thisParam=>thisParam.LclSource==VIdeoSources);

            pipeLineParams.Remove(currparams);

            switch (currparams.LclAssingments)
            {
                case lclChannelAssigments.Unassigned:{currparams.LclAssingments=lclChannelAssigments.Channel1;tmp="Channel 1";}break;
                case lclChannelAssigments.Channel1: { currparams.LclAssingments = lclChannelAssigments.Channel2; tmp = "Channel 2"; } break;
                case lclChannelAssigments.Channel2: { currparams.LclAssingments = lclChannelAssigments.Channel3; tmp = "Channel 3"; } break;
                case lclChannelAssigments.Channel3: { currparams.LclAssingments = lclChannelAssigments.Channel4; tmp = "Channel 4"; } break;
                case lclChannelAssigments.Channel4: { currparams.LclAssingments = lclChannelAssigments.Unassigned; tmp = "N/A"; } break;

            }
            
            pipeLineParams.Add(currparams); 

            return(tmp);
        }


        /// <summary>
        /// Each click moves the caption one step, for example from N/A to Channel 1. The four
        /// selector handlers differ only in source and button.
        /// </summary>
        private void b_Aux_Click(object sender, EventArgs e)
        {
            string result=SelectNextChannel(lclVIdeoSources.Aux);
            b_Aux.Text =result ;
             b_Aux.Refresh();
        }

        private void b_Port_Click(object sender, EventArgs e)
        {
            string result = SelectNextChannel(lclVIdeoSources.Port);
            b_Port.Text = result;
            b_Port.Refresh();
        }

        private void b_Centre_Click(object sender, EventArgs e)
        {
            string result = SelectNextChannel(lclVIdeoSources.Centre);
            b_Centre.Text = result;
            b_Centre.Refresh();
        }

        private void b_Starboard_Click(object sender, EventArgs e)
        {
            string result = SelectNextChannel(lclVIdeoSources.Starboard);
            b_Starboard.Text = result;
            b_Starboard.Refresh();
        }

        private void b_LockChans_CheckedChanged(object sender, EventArgs e)
        {
            if (b_LockChans.Checked)
            {
                // Locking is refused when two positions share a channel.
                if (DuplicateButtonsFound())
                {
                    MessageBox.Show("Multiple Allocation of Channels try again", "Channel Allocation Error", MessageBoxButtons.OK);

                    // Unchecking here re-enters this handler through CheckedChanged. Its else
                    // branch then restores the "Lock Channels" caption and re-enables the
                    // selectors.
                    b_LockChans.Checked = false;
                    b_LockChans.Refresh();
                    return;
                }

                // The routing is written to file only on a successful lock; changes made while
                // unlocked are not saved until then.
                ListToFile();
                b_LockChans.Text = "Unlock Channels";
                b_LockChans.Refresh();

                DisableSelectors();
            }
            else
            {
                b_LockChans.Text = "Lock Channels";
                b_LockChans.Refresh();
                EnableSelectors();
            }

        }

        /// <summary>
        /// Counts how many positions hold each channel and returns true if any count exceeds 1.
        /// Unassigned entries are not counted, so several N/A positions are allowed. For example,
        /// Port and Aux both on Channel 2 give counts {0,2,0,0} and return true. Indices 0 to 3 are
        /// written directly, so PIC.CHANCNT must be at least 4.
        /// </summary>
        private bool DuplicateButtonsFound()
        {
            int[] ChannelCounter = new int[PIC.CHANCNT];

            for (int i = 0; i < PIC.CHANCNT; i++) { ChannelCounter[i] = 0; }

            foreach (PipeLineParams ChanParams in pipeLineParams)
            {

                if (ChanParams.LclAssingments == lclChannelAssigments.Channel1) { ChannelCounter[0]++; }
                if (ChanParams.LclAssingments == lclChannelAssigments.Channel2) { ChannelCounter[1]++; }
                if (ChanParams.LclAssingments == lclChannelAssigments.Channel3) { ChannelCounter[2]++; }
                if (ChanParams.LclAssingments == lclChannelAssigments.Channel4) { ChannelCounter[3]++; }
                
            }
            
            for (int i = 0; i < PIC.CHANCNT; i++) { if (ChannelCounter[i] > 1) { return true; } }
             
            return false;
        }

        /// <summary>
        /// Locked state: the position buttons are frozen and test, start and stop become available.
        /// EnableSelectors sets the exact opposite.
        /// </summary>
        private void DisableSelectors()
        {
            b_Aux.Enabled = false;
            b_Centre.Enabled = false;
            b_Port.Enabled = false;
            b_Starboard.Enabled = false;
            b_CheckConnections.Enabled = true;
            b_Start.Enabled = true;
            b_Stop.Enabled = true;
        }

        /// <summary>
        /// Unlocked state: start, stop and test stay off while the routing can still change.
        /// </summary>
        private void EnableSelectors()
        {
            b_Aux.Enabled = true;
            b_Centre.Enabled = true;
            b_Port.Enabled = true;
            b_Starboard.Enabled = true;
            b_CheckConnections.Enabled = false;
            b_Start.Enabled = false;
            b_Stop.Enabled = false;


        }

        private void b_Start_Click(object sender, EventArgs e)
        {
            srcApp.SetupHardDriveStatus();
            srcApp.DriveStatus.Visible = true;
            srcApp.DriveLabels.Visible = true;

            // Drive status is shown before this check, so a second Start while a schedule is
            // enabled refreshes it but changes nothing else.
            if (srcApp.myShed.SchedularEnabled)
            {
                srcApp.PipelineCommentary.AppendText("Schedule Already Enabled");
                return;
            }

            // Controls that would alter the setup are disabled while recording; only b_Stop stays
            // usable to end it.
            b_CheckConnections.Enabled = false;
            b_LockChans.Enabled = false;
            b_Start.Enabled = false;
            b_Start.Image = Quad.Properties.Resources.REC_OV;
            b_Stop.Enabled = true;

            // Starts the 500 ms repaint of button colours from the USB states.
            ButtonTimer.Enabled = true;


            // Every channel is first reset to non-Auto, with an empty prefix and the pipeline path
            // for both video and images.
            for (int i = 0; i < PIC.CHANCNT; i++)
            {
                srcApp.myPIC.picParams.VideoChanParams[i].Auto=false;
                srcApp.myPIC.picParams.VideoChanParams[i].Prefix = "";
                srcApp.myPIC.picParams.VideoChanParams[i].Path = srcApp.myPIC.picParams.PipelineParams.Path;

                srcApp.myPIC.picParams.ImageChanParams[i].Prefix = "";
                srcApp.myPIC.picParams.ImageChanParams[i].Path = srcApp.myPIC.picParams.PipelineParams.Path;
            }


            // Only channels with a position mapped are then set to Auto. For example, with just
            // Port on Channel 2, index 1 alone becomes Auto.
            for (int i = 0; i < PIC.CHANCNT; i++)
            {
                Button tmpbut = getButton(i);
                if (tmpbut == null)
                {   
                    srcApp.myPIC.picParams.VideoChanParams[i].Auto = false;
                }
                else
                { 
                    srcApp.myPIC.picParams.VideoChanParams[i].Auto = true; 
                }
            }

            srcApp.myPIC.SwitchOnAllPipelineChans();

            srcApp.PipelineSchedSelected = true;

            srcApp.myShed.schedsecs = 0;
            srcApp.PipelineCommentary.Clear();
            // Both scheduler flags are set before StartSchedule, so Stop and Test see an active
            // schedule from then on.
            srcApp.myShed.SchedularEnabled = true;
            srcApp.myShed.SchedularRunning = true;
            srcApp.myShed.StartSchedule();


        }

        private void b_Stop_Click(object sender, EventArgs e)
        {
            srcApp.Status.Clear();
            srcApp.PipelineStatus.Clear();
            srcApp.AppendToCommentary("Stop command received\r\n");

            // Pipeline channels are switched off first in every case; what follows depends on the
            // scheduler state.
            srcApp.myPIC.SwitchOffAllPipelineChans();

            // Enabled but not yet running: the schedule is cancelled at once, its timer is
            // stopped, USBs are disabled, and Start and Lock come back.
            if (srcApp.myShed.SchedularEnabled & !srcApp.myShed.SchedularRunning)
            {
                srcApp.AppendToCommentary("Schedular Found in Waiting to Run State\r\n");
                srcApp.AppendToCommentary("Schedular Disabled\r\n");

                b_Start.Image = Quad.Properties.Resources.REC2;
                b_Stop.Image = Quad.Properties.Resources.STOP;

                b_Start.Enabled = true;
                b_LockChans.Enabled = true;
                b_Stop.Enabled = false;
                srcApp.myShed.SchedularEnabled = false;
                srcApp.myShed.SchedTimer.Enabled = false;

                srcApp.myPIC.DisableUSBs();

            }

            // Running: only SchedularEnabled is cleared and StopCommandIssued is set, and the
            // commentary reports waiting for the current transfer. Start stays disabled and Stop
            // shows STOP2_OV. The two blocks differ on SchedularRunning, so at most one runs per
            // click; neither runs when no schedule is enabled.
            if (srcApp.myShed.SchedularEnabled & srcApp.myShed.SchedularRunning)
            {
                b_Start.Image = Quad.Properties.Resources.REC2;
                b_Stop.Image = Quad.Properties.Resources.STOP2_OV;

                b_Start.Enabled = false;

                srcApp.AppendToCommentary("\r\nSchedular Found in  Run State\r\n");
                srcApp.AppendToCommentary("\r\nSchedule Shutdown\r\n");
                srcApp.AppendToCommentary("\r\nWaiting for current file transfer to complete\r\n");

                srcApp.myShed.SchedularEnabled = false;
                srcApp.myShed.StopCommandIssued = true;
            }
        }


        /// <summary>
        /// Starts a connection test of channels 1 to PIC.CHANCNT, driven by TestConnectSeq at one
        /// channel per 1000 ms tick. It is refused while a schedule is enabled. Start, Stop and
        /// Test stay disabled until the first tick re-enables Start and Test.
        /// </summary>
        private void b_CheckConnections_Click(object sender, EventArgs e)
        {
            if (srcApp.myShed.SchedularEnabled)
            {
                srcApp.PipelineCommentary.AppendText("Schedule Running can't test channels");
                return;
            }

            b_CheckConnections.Enabled = false;

            b_Start.Enabled = false;
            b_Stop.Enabled = false;
            
            Curr_Channel=1;

            TestConnectSeq.Enabled = true;

        }


        private void ButtonTimer_Tick(object sender, EventArgs e)
        {

            // First pass copies each channel's USB state into ButtonStates; a state not listed
            // here leaves the previous value.
            for (int i = 0; i < PIC.CHANCNT; i++)
            {
                switch (srcApp.myPIC.picParams.USBConnections[i])
                {
                    case PIC.USBState.Active: { ButtonStates[i] = LclButtonState.Active; } break;
                    case PIC.USBState.Connected: { ButtonStates[i] = LclButtonState.Connected; } break;
                    case PIC.USBState.Disconnected: { ButtonStates[i] = LclButtonState.FailedToConnect; } break;
                    case PIC.USBState.Querying: { ButtonStates[i] = LclButtonState.TryingToConnect; } break;
                    case PIC.USBState.Unknown: { ButtonStates[i] = LclButtonState.unknown; } break;
                }
            }
            
            
            // Second pass paints the button of the position mapped to each channel. Channels with
            // no position give a null button and are skipped.
            for (int i = 0; i < PIC.CHANCNT; i++)
            {
                Button tmpbut = getButton(i);

                if (tmpbut != null)
                {

                    switch (ButtonStates[i])
                    {
                        case LclButtonState.Active:
                            {
                                srcApp.PipelineStatus.Text = "Connection OK!";
                                tmpbut.BackColor = srcApp.ColorActive;
                            }
                            break;


                        case LclButtonState.Connected:
                            {

                                tmpbut.BackColor = srcApp.ColorConnected;
                            }
                            break;


                        case LclButtonState.FailedToConnect:
                            {

                                tmpbut.BackColor = srcApp.ColorFailedToConnect;
                            }
                            break;
                        case LclButtonState.TryingToConnect:
                            {
                                // The dot animation runs only in manual mode: with dotCounter at
                                // 14 the text is "Trying to Connect" plus 2 dots. dotCounter rises
                                // once for each trying button on each tick.
                                if (!srcApp.PipelineSchedSelected)
                                {
                                    srcApp.PipelineStatus.Text = "Trying to Connect";
                                    for (uint j = 0; j < (dotCounter % 12); j++)
                                    {
                                        srcApp.PipelineStatus.Text += ".";
                                    }
                                    dotCounter++;
                                }

                                // Swapping between the active and unconnected colours on each 500
                                // ms tick makes the button blink while connecting.
                                if (tmpbut.BackColor == srcApp.ColorActive)
                                {
                                    tmpbut.BackColor = srcApp.ColorUnconnected;
                                }
                                else
                                {
                                    tmpbut.BackColor = srcApp.ColorActive;
                                }

                            }

                            break;



                        case LclButtonState.Unconnected:
                            {

                                tmpbut.BackColor = srcApp.ColorUnconnected;
                            }
                            break;


                        case LclButtonState.unknown:
                            {
                                tmpbut.BackColor = srcApp.ColorUnconnected;
                            }
                            break;
                    }
                }

            }
        }

        


        /// <summary>
        /// Maps a 0-based channel number to the position button assigned to it, or to null when no
        /// entry holds that channel. Numbers outside 0 to 3 leave the search on Channel1. UseParams
        /// starts as a default struct with source NULL, which falls through to the null return. If
        /// two entries share the channel, the last one in the list wins.
        /// </summary>
        Button getButton(int ChannelNo)
        {

            lclChannelAssigments SearchChan=lclChannelAssigments.Channel1;


            switch (ChannelNo)
            {
                case 0: { SearchChan = lclChannelAssigments.Channel1; } break;
                case 1: { SearchChan = lclChannelAssigments.Channel2; } break;
                case 2: { SearchChan = lclChannelAssigments.Channel3; } break;
                case 3: { SearchChan = lclChannelAssigments.Channel4; } break;
            }

            PipeLineParams UseParams=new PipeLineParams();

            foreach (PipeLineParams tmp in pipeLineParams)
            {
                if (tmp.LclAssingments == SearchChan) { UseParams = tmp; }

            }

            switch (UseParams.LclSource)
            {
                case lclVIdeoSources.Aux:  { return b_Aux; }
                case lclVIdeoSources.Centre: { return b_Centre; }
                case lclVIdeoSources.Port:  return b_Port; 
                case lclVIdeoSources.Starboard: { return b_Starboard; }
            }
            

            return null;

        }

        private void TestConnectSeq_Tick(object sender, EventArgs e)
        {

            // While a connection attempt is still under way the tick returns with the timer left
            // running, so the same channel is tried on a later tick.
            if (srcApp.ConnectingUnderway()) { return; }

            // A schedule started during the sequence ends it.
            if (srcApp.myShed.SchedularEnabled)
            {   
                TestConnectSeq.Enabled = false;
                MessageBox.Show("Auto Mode Running Manual Channel Operation Disabled", "jalnevex Quad", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // The timer is paused while TryUSB_Port runs and enabled again afterwards, then turned
            // off for good once Curr_Channel passes PIC.CHANCNT. For example, with PIC.CHANCNT at
            // 4, ticks test channels 1, 2, 3 and 4, and the fourth tick leaves Curr_Channel at 5
            // and stops.
            TestConnectSeq.Enabled = false;

            srcApp.myPIC.TryUSB_Port(Curr_Channel);
            Curr_Channel++;

            // Repainting is started so the tested channel's button shows progress, and dotCounter
            // restarts the dot animation.
            ButtonTimer.Enabled = true;
            srcApp.myPIC.WriteLine("Manual Mode", 1);

            dotCounter = 0;

            TestConnectSeq.Enabled = true;

            if (Curr_Channel > PIC.CHANCNT) { TestConnectSeq.Enabled = false; }


            // Start and Test come back after each step; Stop stays off because nothing is
            // recording.
            b_CheckConnections.Enabled = true;

            b_Start.Enabled = true;
            b_Start.Image = Quad.Properties.Resources.REC2;
            b_Stop.Image = Quad.Properties.Resources.STOP;
            b_Stop.Enabled = false;
        }


        /// <summary>
        /// Returns the position name for a 0-based channel; for example, 2 gives "Centre" when
        /// Centre holds Channel 3. An unassigned channel, or a number outside 0 to 3, leaves found
        /// at NULL and yields an empty string. If several entries hold the channel, the last in the
        /// list wins.
        /// </summary>
        public string ChanToPipeCamera(int chanNo)
        {
            string retVal="";

            lclVIdeoSources found=lclVIdeoSources.NULL;

            switch (chanNo)
            {
                case 0:
                    {
                       foreach(PipeLineParams tmp in pipeLineParams)
                       {
                           if (tmp.LclAssingments == lclChannelAssigments.Channel1)
                           {
                               found = tmp.LclSource;
                           }
                       } 
                    }
                break;
                case 1:
                {
                    foreach (PipeLineParams tmp in pipeLineParams)
                    {
                        if (tmp.LclAssingments == lclChannelAssigments.Channel2)
                        {
                            found = tmp.LclSource;
                        }
                    }
                }
                break;
                case 2:
                {
                    foreach (PipeLineParams tmp in pipeLineParams)
                    {
                        if (tmp.LclAssingments == lclChannelAssigments.Channel3)
                        {
                            found = tmp.LclSource;
                        }
                    }
                }
                break;
                case 3:
                {
                    foreach (PipeLineParams tmp in pipeLineParams)
                    {
                        if (tmp.LclAssingments == lclChannelAssigments.Channel4)
                        {
                            found = tmp.LclSource;
                        }
                    }
                }
                break;


            }

            switch (found)
            { 
            
            case lclVIdeoSources.Aux:
                { retVal = "Aux"; } 
                break;
            case lclVIdeoSources.Centre:
                { retVal = "Centre"; }
                break;
            case lclVIdeoSources.Port :
                { retVal = "Port"; }
                break;
            case lclVIdeoSources.Starboard:
                { retVal = "Starboard"; }
                break;
            }

            return retVal;
        }



        /// <summary>
        /// Inserts the position name after a channel reference in a message; for example, "Channel
        /// 2 OK" with Port on Channel 2 becomes "Channel  2- (Port) OK". Only the two-space form
        /// "Channel  N" is matched, tried in order 1 to 4, so only the lowest-numbered reference
        /// present, at its first occurrence, is annotated.
        /// </summary>
        internal string TranslateChannelRefsToPipelineOnes(string Comment)
        {
            int pos = 0;
            string subbit="";
            lclVIdeoSources found=lclVIdeoSources.NULL;

            if (Comment.Contains("Channel"))
            {
                
                pos = Comment.IndexOf("Channel  1");
                if (pos >= 0)
                {
                    foreach (PipeLineParams tmp in pipeLineParams)
                    {
                        if (tmp.LclAssingments == lclChannelAssigments.Channel1)
                        {
                            found = tmp.LclSource;
                        }
                    }
                }

                if (pos < 0)
                {
                    pos = Comment.IndexOf("Channel  2");
                    if (pos >= 0)
                    {
                        foreach (PipeLineParams tmp in pipeLineParams)
                        {
                            if (tmp.LclAssingments == lclChannelAssigments.Channel2)
                            {
                                found = tmp.LclSource;
                            }
                        }
                    }
                }

                if (pos < 0)
                {
                    pos = Comment.IndexOf("Channel  3");
                    if (pos >= 0)
                    {
                        foreach (PipeLineParams tmp in pipeLineParams)
                        {
                            if (tmp.LclAssingments == lclChannelAssigments.Channel3)
                            {
                                found = tmp.LclSource;
                            }
                        }
                    }
                }

                if (pos < 0)
                {
                    pos = Comment.IndexOf("Channel  4");
                    if (pos >= 0)
                    {
                        foreach (PipeLineParams tmp in pipeLineParams)
                        {
                            if (tmp.LclAssingments == lclChannelAssigments.Channel4)
                            {
                                found = tmp.LclSource;
                            }
                        }
                    }
                }

                // A matched channel with no position gets "(N/A)". When the text contains
                // "Channel" but none of the four forms, pos stays negative and the message comes
                // back unchanged.
                if (found == lclVIdeoSources.NULL) { subbit = "N/A)"; }
            
                else
                {
                    switch (found)
                    {                
        
                        case lclVIdeoSources.Aux:
                            { subbit = "Aux)"; }
                            break;
                        case lclVIdeoSources.Centre:
                            { subbit = "Centre)"; }
                            break;
                        case lclVIdeoSources.Port:
                            { subbit = "Port)"; }
                            break;
                        case lclVIdeoSources.Starboard:
                            { subbit = "Starboard)"; }
                        break;
                    }
                }

                subbit = "- (" + subbit;

                // pos + 10 lands just past the 10 characters of "Channel  N", so the note follows
                // the digit.
                if (pos >= 0) { Comment = Comment.Insert(pos + 10, subbit); }
            
            }

            return Comment;
        }

    }
}
