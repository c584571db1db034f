/*
 * Runs a repeating export cycle over four channels. A one-second WinForms timer counts down the
 * configured period, then StartSchedule marks which channels are in auto mode, and ProcessSchedule
 * moves the current channel through the connect, discover and copy states. Connection-change
 * events from the PIC object call ProcessSchedule again, so the state machine moves forward on
 * events rather than in a loop. Copying runs on a separate thread that walks TransferFileList and
 * updates the shared Files list. Continue then picks the next WaitingToRun channel, or ends the
 * cycle and restarts the countdown. Files is saved to an XML index after each change, so files
 * already exported are not copied again.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using System.Xml.Serialization;
using System.IO;

namespace Quad
{
    public class Schedular
    
    {
        /// <summary>
        /// Holds one state per channel in SchedStats. Auto channels go WaitingToRun,
        /// TryingToConnect, CheckingForNewFiles, CopyingFiles, then FilesTransFerComplete (set in
        /// Continue), or FailedToConnect on a disconnect. Channels not in auto mode are Disabled.
        /// </summary>
        public enum SchedState { WaitingToRun, Disabled, TryingToConnect, FailedToConnect, CheckingForNewFiles, CopyingFiles, FilesTransFerComplete};
        bool TransferOK;
        /// <summary>
        /// Ticks on the UI thread every second, which drives the countdown. It is disabled while a
        /// cycle runs and enabled again when the cycle ends.
        /// </summary>
        public System.Windows.Forms.Timer SchedTimer = new System.Windows.Forms.Timer();
        /// <summary>
        /// Counts seconds since the timer last fired. It goes back to 0 each time it reaches the
        /// period.
        /// </summary>
        public int schedsecs =0;
        /// <summary>
        /// Zero-based index into SchedStats and the channel parameter arrays, so 0 to 3 while a
        /// channel is being worked on and -1 when none is. Commentary shows it plus one.
        /// </summary>
        public int processingChannel = -1;
        /// <summary>
        /// Set true when a channel has nothing to copy, when the transfer thread finishes, or on a
        /// stop. Nothing in this class clears it.
        /// </summary>
        public bool BlockTransferJustCompleted =false;
        public bool TransferCancelled = false;
        /// <summary>
        /// A handler must be attached before the first commentary is sent. SendCommentary raises
        /// this event directly, and its catch block logs the error and exits the application.
        /// </summary>
        public event EventHandler CommentaryUpdate;
        String IndexFile = "c://Index.xml";
        /// <summary>
        /// True from StartSchedule until the cycle ends or stops. The timer and ProcessSchedule
        /// check it so that cycles do not overlap and stray events are ignored.
        /// </summary>
        public bool SchedularRunning = false;
        /// <summary>
        /// Must be true for the timer to start a cycle. Here it is only cleared by Continue after a
        /// stop.
        /// </summary>
        public bool SchedularEnabled  =false;
        /// <summary>
        /// Checked after each file in TransferFiles, when a channel fails to connect, and again in
        /// Continue. A stop ends the cycle instead of moving on to the next channel.
        /// </summary>
        public bool StopCommandIssued = false;
        public enum FileStatus { ExportComplete =0,UserCancelled,SuccessfullyRetrievedInformation,AllocatedForTransfer };
        public enum F_type { VIDEO=0,IMAGE};
        
        /// <summary>
        /// A value type, so changing a copy taken from a list does not change the list.
        /// TransferFiles therefore removes the entry and adds back a modified copy. Its public
        /// fields are what XmlSerializer writes to the index.
        /// </summary>
        public struct FileEntry
        {
            public int Channel;
            public String FileName;
            public FileStatus Status;
            public String TimeDate;
            public bool Exported;
            public F_type fileType;
        };
        /// <summary>
        /// All known entries, exported or not. This list is written to and read from the XML index.
        /// </summary>
        private List <FileEntry> Files;
        /// <summary>
        /// Rebuilt by findNewFiles for the current channel, then read by the transfer thread.
        /// </summary>
        private List<FileEntry> TransferFileList;
        /// <summary>
        /// Scratch lists used by findNewFiles. Entries are gathered here because Files cannot be
        /// changed while a foreach is running over it.
        /// </summary>
        private List<FileEntry> MarkForDelete = new List<FileEntry>();
        private List<FileEntry> MarkedForTransfer = new List<FileEntry>();
        /// <summary>
        /// Lines waiting to be shown. Writers here lock on the list itself.
        /// </summary>
        public List <String> CommentaryList;
        public bool toggleButtons = false;
        private PIC myPIC;
        private _3fifty my73fifty;
        private _3fifty.TransferResult transferResult;
        /// <summary>
        /// One state per channel; the array has four entries.
        /// </summary>
        public SchedState[] SchedStats ;

        //For the initial configuration part
        //connect to each channel and determine if there are new files
        //add these files to the index
        public Schedular(ref PIC lclPIC, ref _3fifty lcl73fifty)
        {
            // With a 1000 ms interval, each tick adds one second to schedsecs.
            SchedTimer.Tick += new EventHandler(SchedTimer_Tick);
           
            SchedTimer.Interval = 1000;

            myPIC = lclPIC;
            my73fifty = lcl73fifty;
            //every time the state of the connectionchanges lets check to see if we are in schedular mode
           
            myPIC.ConnChangeState += new EventHandler(myPIC_ConnChangeState);
            Files = new List<FileEntry>();
            TransferFileList = new List<FileEntry>();
            SchedStats = new SchedState[PIC.CHANCNT];
            CommentaryList = new List<string>();
            // Loads the index if it exists. Otherwise it writes the empty Files list, so the index
            // file exists from the start.
            FileInfo f = new FileInfo(IndexFile);
            if (f.Exists)
            {
                IndexToList();
            }
            else
            {
                ListToIndex();
            }
        }
        private void SetDefaults()
        {
            FileEntry F;
            F = new FileEntry();
            F.Channel = 1;
            F.FileName = @"C\tmp.txt";
            F.TimeDate = "dfgdfgdg";
            Files.Add(F);

        }
        /// <summary>
        /// Gives two-digit time parts: 7 becomes "07" and 12 stays "12".
        /// </summary>
        private string Pad(int Num)
        {
            if (Num < 10)
            {
                return "0" + Num.ToString() ;
            }
            else
                return Num.ToString() ;

 
        }
        private void SchedTimer_Tick(object sender, EventArgs e)
        {
           
            schedsecs++;
            // The period is in minutes. For example, with a period of 5 the limit is 300; at
            // schedsecs 1, secsToGo is 299, giving 0 hours, 4 minutes and 59 seconds, shown as
            // "00:04:59".
            if (schedsecs < 60 * myPIC.picParams.SchedularPeriod)
            {
                int seconds,mins,hours;
                int secsToGo;
                String Display;
                secsToGo = 60 * myPIC.picParams.SchedularPeriod - schedsecs;
                hours = secsToGo / 3600;
                mins = (secsToGo - (hours * 3600)) / 60;
                seconds = secsToGo - (hours * 3600)-(mins*60);
                Display = Pad(hours) + ":" + Pad(mins) + ":" + Pad(seconds);
                myPIC.srcApp.Status .Text = "Next Schedular Period in " + Display;
                myPIC.srcApp.PipelineStatus.Text = "Next Schedular Period in " + Display;
            }
            else
            {
                // Once the period is reached, the count restarts whether or not a cycle actually
                // begins.
                schedsecs = 0;
                if (!(SchedularRunning))
                {
                    SendCommentary("Schedular Timer Firing\r\n");
                    // When the scheduler is not enabled, the timer keeps running, so the countdown
                    // simply repeats.
                    if (!(SchedularEnabled)) return;
                    if (SchedularRunning) return;
                    SendCommentary("Starting the Schedule\r\n");
                    // Stopping the timer keeps a second cycle from starting during this one. The
                    // end-of-cycle paths enable it again.
                    SchedTimer.Enabled = false;
                    StartSchedule();

                }
            }
        }
        //we dont need to use dates and all that jaz - the PIC600 does keeps managing this thing - we are free to export any files and not worry about time stamps
        //deal with not exported files first
        //files on card actgainst files exported?
        //have to keep a record of returned files
        //one record has to be returned from each channel that is 4 data channels and an overall channel for combined control!
        //all this gets worked out in the schedule thread - we deal with commenting and passing things and events, queuing etc
        //in the main thread - complicated but must be done like this

        //simplest to always write the index and always read it
        private void ListToIndex()
        {


            // Overwrites the whole index with Files in its current order. An I/O error throws to
            // the caller, and every caller's catch logs the error and exits.
            TextWriter tr = new StreamWriter(IndexFile);
            XmlSerializer xSer = new XmlSerializer(typeof(List<FileEntry>));
            xSer.Serialize(tr, Files);
            tr.Close();

        }

        /// <summary>
        /// If reading fails, Files keeps the empty list made in the constructor, and ListToIndex
        /// replaces the unreadable index with that empty list.
        /// </summary>
        private void IndexToList()
        {


            FileStream fs = new FileStream(Path.Combine(Path.GetTempPath(), "tmp.xml"), FileMode.Create);
            try
            {
                fs.Close();
                fs = new FileStream(IndexFile, FileMode.Open);
                XmlSerializer xSer = new XmlSerializer(typeof(List<FileEntry>));
                Files = (List<FileEntry>)xSer.Deserialize(fs);
                fs.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error in reading Index.xml file - Default values loaded", "INIT FILE ERROR", MessageBoxButtons.OK);
                fs.Close();
                ListToIndex();

            }
        }

        /// <summary>
        /// Returns false if any entry already has this name, on any channel. Otherwise it adds an
        /// unexported entry with status SuccessfullyRetrievedInformation and saves the index.
        /// findNewFiles later removes entries like this, because they are unexported, and never
        /// queues them for transfer, because it only picks AllocatedForTransfer entries.
        /// </summary>
        public bool AddFile(String FileName, string DatTime, int channel)
        //collector Thread
        {

            //find file in queue
            try
            {
                foreach (FileEntry F in Files)
                {
                    if (FileName == F.FileName)
                    {
                        return false;

                    }
                }

                //if not there add it
                FileEntry Fx;
                Fx = new FileEntry();
                Fx.Channel = channel;
                Fx.Exported = false;
                Fx.FileName = FileName;
                Fx.TimeDate = DatTime;
                Fx.Status = FileStatus.SuccessfullyRetrievedInformation;
                Files.Add(Fx);
                ListToIndex();
                return true;
            }
            catch (Exception e)
            {
                // Any failure writes the message and stack trace to the error file, closes it and
                // exits the application. Every method in this class does the same.
                myPIC.srcApp.ERR_FILE.WriteLine("ERROR:\tSchedular:AddFile()\t " + e.Message + "\t" + e.StackTrace);
                myPIC.srcApp.ERR_FILE.Close();
                Application.Exit();
                return false;
            }
        }

        /// <summary>
        /// /Startup of a schedule
        /// </summary>
        public void StartSchedule()
        {
            try
            {
                processingChannel = -1;
                SchedularRunning = true;
                myPIC.WriteLine("Auto Mode", 1);
                SendCommentary("Schedular Started at " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString());
                //what channels are enabled?

                int ChCount;
                bool SchedEnablecount = false;
                // Channels whose video parameters have Auto set become WaitingToRun. All others
                // become Disabled and are skipped for the whole cycle.
                for (ChCount = 0; (ChCount < PIC.CHANCNT); ChCount++)
                {

                    if (myPIC.picParams.VideoChanParams[ChCount].Auto)
                    {
                        SchedStats[ChCount] = SchedState.WaitingToRun;
                        SchedEnablecount = true;
                    }

                    else SchedStats[ChCount] = SchedState.Disabled;
                }
                // With no channel to process, the cycle ends at once and the countdown timer is
                // turned back on.
                if (SchedEnablecount == false)
                {
                 
                    myPIC.srcApp.timer1.Stop();
                    myPIC.srcApp.timer1.Enabled = false;
                    SchedularRunning = false;
                    SendCommentary("No Active Channels Found - ! Schedular Shut Down");
                    SchedTimer.Enabled = true;
                    return;
                }
                // The search always stops before index 4, because SchedEnablecount is true only if
                // at least one channel is not Disabled.
                ChCount = 0;
              
                while ((SchedStats[ChCount] == SchedState.Disabled)) ChCount++;
             
                processingChannel = ChCount;
                // The first call moves the chosen channel to TryingToConnect and starts its
                // connection attempt.
                ProcessSchedule();
            }
            catch (Exception e)
            {
                myPIC.srcApp.ERR_FILE.WriteLine("ERROR:\tSchedular:StartSchedule()\t " + e.Message + "\t" + e.StackTrace);
                myPIC.srcApp.ERR_FILE.Close();
                Application.Exit();

            }
        }
        //state machine to process channels etc and call for a transfer if occurs, 
        public void ProcessSchedule()
        {
            
            try
            {

                // Connection-change events call this method at any time. Outside a running cycle
                // they do nothing.
                if (!(SchedularRunning))
                {
                    return;
                }
               
                // Only acts on the current channel's state. States without a case here
                // (CheckingForNewFiles, CopyingFiles, Disabled, FailedToConnect) do nothing, so
                // connection events during a copy do not restart it.
                switch (SchedStats [processingChannel ])
                {
                    case SchedState.WaitingToRun:
                        {
                            // The state is set before the attempt, so a connection-change event
                            // raised by the attempt finds the channel in TryingToConnect. The
                            // attempt is given the channel number as shown to the user, one above
                            // the index.
                            SchedStats[processingChannel ] = SchedState.TryingToConnect;
                            myPIC.TryUSB_Port(processingChannel + 1);

                            SendCommentary("Attempting to Connect to Channel  " + (processingChannel + 1).ToString());
                           
                            break;
                        }
                    // A USB state that is neither Active nor Disconnected leaves the channel
                    // waiting for the next connection event.
                    case SchedState.TryingToConnect:
                        {
                            if (myPIC.picParams.USBConnections[processingChannel ] == PIC.USBState.Active)
                            {

                                
                                SchedStats[processingChannel ] = SchedState.CheckingForNewFiles;

                               // Rebuilds TransferFileList for this channel. The index is saved
                               // straight away so that the new entries are on disk.
                               findNewFiles(processingChannel );
                                ListToIndex();
                                //no new files so schedule next channel and go back to 'processing schedule'
                                if (TransferFileList.Count == 0)
                                {
                                    BlockTransferJustCompleted = true;
                                    myPIC.srcApp.BlockTransferActive = false;
                                    myPIC.srcApp.timer1.Enabled = true;
                                   
                                }
                                // Once in CopyingFiles, later connection events fall through the
                                // switch while the copy thread runs. The thread is started even
                                // when the list is empty; its loop then does nothing, and it only
                                // saves the index and clears the busy flag.
                                SchedStats[processingChannel ] = SchedState.CopyingFiles;


                                myPIC.srcApp.timer1.Enabled = true;
                                Thread TransferThread = new Thread(new ThreadStart(TransferFiles));
                                TransferThread.Name = "Block Move Thread";








                                // The busy flag is raised before the thread starts and cleared by
                                // TransferFiles when it ends.
                                myPIC.srcApp.BlockTransferActive = true;
                                myPIC.srcApp.timer1.Enabled = true;
                                TransferThread.Start();
                            }
                            else if (myPIC.picParams.USBConnections[processingChannel ] == PIC.USBState.Disconnected)
                            {
                                // A stop issued while this channel was connecting ends the
                                // schedule in Continue, as it does after a copy.
                                if (StopCommandIssued)
                                {
                                    TransferFileList.Clear();
                                    BlockTransferJustCompleted = true;
                                    myPIC.srcApp.timer1.Enabled = true;
                                    break;
                                }
                                // Searches forward from the failed channel for the next
                                // WaitingToRun channel. For example, if index 1 fails, index 2 is
                                // Disabled and index 3 is WaitingToRun, the search ends at 3.
                                SchedStats[processingChannel ] = SchedState.FailedToConnect;
                                int CurrentChannel = processingChannel;
                                while((CurrentChannel <PIC.CHANCNT) && (SchedStats[CurrentChannel]!=SchedState.WaitingToRun)) CurrentChannel++;
                                //set failed to connect for Current channel
                                //find the next channel that needs processing
                                /// if no more channels then this is the End of the schedule thread
                                if (CurrentChannel == PIC.CHANCNT)
                                {
                                    
                                    //we have reached the end of the channel list so the schedule
                                    //is complete
                                    myPIC.srcApp.timer1.Stop();
                                    myPIC.srcApp.timer1.Enabled = false;
                                    SchedularRunning = false;
                                    myPIC.WriteLine("Sched Complete", 1);
                                    SendCommentary("Schedule Complete at " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString());
                                    SchedTimer.Enabled = true;
                                }
                                else
                                {
                                    //this is more channels to protcess so process them
                                    processingChannel = CurrentChannel;
                                    // The channel is already WaitingToRun. The recursive call
                                    // moves it to TryingToConnect and starts its connection
                                    // attempt.
                                    SchedStats[processingChannel] = SchedState.WaitingToRun;


                                    myPIC.WriteLine("Processing Chan " + (CurrentChannel + 1).ToString(), 1);
                                    SendCommentary(("Started Processing Channel  " + (CurrentChannel + 1).ToString()));


                                    ProcessSchedule();
                                }
                            }







                            break;
                        }
                    case SchedState .FilesTransFerComplete:
                        {
                            myPIC.srcApp.timer1.Enabled = false;
                            break;
                        }
                }
            }
            catch (Exception e)
            {
                myPIC.srcApp.ERR_FILE.WriteLine("ERROR:\tSchedular:ProcessSchedule)\t " + e.Message + "\t" + e.StackTrace);
                myPIC.srcApp.ERR_FILE.Close();
                Application.Exit();

            }
        }
        

        /// <summary>
        /// Runs on the worker thread started by ProcessSchedule. It shares Files, TransferFileList
        /// and the form fields with the UI thread.
        /// </summary>
        private void TransferFiles()
        {
            SchedTimer.Enabled = false;
            TransferOK = true ;
            int Progtick = 0;
            int FileCount = 1;
            String F;
            String FromFile = @"C:\";
            transferResult = _3fifty.TransferResult.Unknown;
            bool FileCancelled = false;
            TransferCancelled = false;
            // The counts are taken once, before the loop, and used for the progress text.
            int filesToProcess = TransferFileList.Count;
            int totalFiles = Files.Count;
            @F = "";
            foreach (FileEntry F1 in TransferFileList)
            {
                  myPIC.srcApp.OverallText = "Overall:(Exporting files from Channel  " + (processingChannel + 1) + ": " + FileCount.ToString() + "of " + filesToProcess + ")- " + Progtick.ToString() + " percent complete ";  
                transferResult = _3fifty.TransferResult.Unknown;
                F = F1.FileName;
                // After one file is cancelled, the remaining files are not copied. The loop still
                // goes on to record each one's result and check for a stop.
                if (!FileCancelled)
                {
                    //store filetype for use with chanParams
                    F_type fT = F1.fileType;
                    String FilePath;
                    String FilePrefix;
                    // The source is built as the channel's Path, a backslash, then its Prefix,
                    // taken from the video or image parameters to match the file type. The
                    // progress value and current-text fields are passed by reference so the
                    // transfer call can update them while it copies.
                    if (fT == F_type.VIDEO)
                    {
                        FilePath = myPIC.picParams.VideoChanParams[processingChannel ].Path
                            ;
                        FilePrefix = myPIC.picParams.VideoChanParams[processingChannel ].Prefix;
                        FromFile = @FilePath + @"\" + FilePrefix;
                        lock (CommentaryList)
                        {
                            myPIC.srcApp.CommentaryList.Add("Copying File " + F + " From Channel  " + (processingChannel + 1).ToString());
                        }
                        transferResult = my73fifty.TransferVideoFile(F, FromFile, FilePath, ref myPIC.srcApp.FileTransferProgValue, ref myPIC.srcApp.CurrentText);
                        FromFile = System.IO.Path.ChangeExtension(FromFile, "mpg");
                    }
                    else
                    //image file
                    {
                        FilePath = myPIC.picParams.ImageChanParams [processingChannel].Path;
                        FilePrefix = myPIC.picParams.ImageChanParams[processingChannel ].Prefix;
                        FromFile = @FilePath + @"\" + FilePrefix;
                        lock (CommentaryList)
                        {
                            myPIC.srcApp.CommentaryList.Add("Copying File " + F + " From Channel  " + (processingChannel + 1).ToString());
                        }
                        transferResult = my73fifty.TransferDataFile(F, FromFile, FilePath, ref  myPIC.srcApp.FileTransferProgValue, ref  myPIC.srcApp.CurrentText);
                    }
                    // Gives the percentage of files finished before this one, using integer
                    // division. For example, with 4 files, the third gives 100*2/4 = 50, so the
                    // value never reaches 100 inside the loop.
                    Progtick = (100*(FileCount - 1) / filesToProcess);
                        myPIC.srcApp.OverallText = "Overall:(Exporting file " + FileCount.ToString() + " of " + filesToProcess + ")- " + Progtick.ToString() + " percent complete ";
                    myPIC.srcApp.NoFilesTransferredProgValue = Progtick;
                    FileEntry FX;







                    // F1 is a copy of an entry in Files, so Files.Remove finds it by struct field
                    // equality. The changed copy FX is then added at the end of Files.
                    FX = F1;
                    if (F1.Exported == false)
                    {
                        // A cancelled file goes back into Files as UserCancelled and still
                        // unexported. The next findNewFiles removes it and finds it again as new.
                        if (transferResult == _3fifty.TransferResult.Cancelled)
                        {
                            lock (CommentaryList)
                            {
                                myPIC.srcApp.CommentaryList.Add("Transfer of file " + F1.FileName + " cancelled \r\n");
                            }

                            Files.Remove(FX);
                            FileCancelled = true;

                            FX.Status = FileStatus.UserCancelled;
                            Files.Add(FX);

                        }
                        // The index is saved after each successful file, so a later failure does
                        // not cause that file to be exported again.
                        if (transferResult == _3fifty.TransferResult.Passed)
                        {
                            lock (CommentaryList)
                            {
                                myPIC.srcApp.CommentaryList.Add("Transfer of file " + F1.FileName + " passed \r\n");
                            }
                            Files.Remove(FX);
                            FX.Channel = processingChannel;
                            FX.Status = FileStatus.ExportComplete;
                            FX.Exported = true;
                            Files.Add(FX);
                            ListToIndex();
                        }
                        // A failed file is dropped from Files altogether, so the next cycle sees
                        // it as new.
                        if (transferResult == _3fifty.TransferResult.Failed)
                        {
                            lock (CommentaryList)
                            {
                                myPIC.srcApp.CommentaryList.Add("Transfer of file " + F1.FileName + " failed \r\n");
                            }
                            Files.Remove(FX);

                        }
                    }
                }
                // A stop saves settings, ends the cycle, turns off the USB connections and tells
                // the UI it can enable its buttons. After the break, the index is still saved and
                // the busy flag cleared.
                if (StopCommandIssued)
                {
                    
                    lock (CommentaryList)
                    {
                        myPIC.srcApp.CommentaryList.Add("Schedular now stopped \r\n");
                    }
                    //will force a shut door  and start up schedular again

                    myPIC.FileToSerialise();
                    SchedularRunning = false;
                    SchedTimer.Enabled = false;

                    myPIC.DisableUSBs();
                    BlockTransferJustCompleted = true;


                    //then allow buttons to enable
                    toggleButtons = true;

                    break;
                }
                // A line is added for every file, including skipped ones, which report the result
                // Unknown.
                myPIC.srcApp.resultstextText += "\r\n" + F + " transfer " + transferResult.ToString();
                FileCount++;
            }
            ListToIndex();
            BlockTransferJustCompleted = true;
            myPIC.srcApp.BlockTransferActive = false;
            
        }

        internal void findNewFiles(int CurrentChannel)
        {
            try
            {

                    // lets clear this out
                    MarkForDelete.Clear();
                    MarkedForTransfer.Clear();
                    TransferFileList.Clear();

                    SendCommentary("Reading List of Files from 73fifty on Channel  " + (processingChannel + 1).ToString());
                    // Refreshes my73fifty, whose VideoFileList and ImageFileList are read below.
                    my73fifty.RefreshFileList();

                    //we now have a table of new files and old files 
                    //have we had this file before?
                    SendCommentary("Removing Any  Files from Internal List that were never transferrred");
                    //first off delete anything in the file list that OK bu tnot exported
                    //add flags so we can do something with them

                    foreach (FileEntry f in Files)
                    {
                        
                        // Every unexported entry is removed, including cancelled ones and those
                        // added by AddFile for any channel. Only exported entries are left to
                        // compare the channel's files against.
                        if (f.Exported == false)
                        {
                            MarkForDelete.Add(f);
                        }
                    
                    }
                    

                    foreach (FileEntry f in MarkForDelete)
                    {
                        
                        Files.Remove(f);
                        
                        SendCommentary("Deleting " + f.FileName + " from Transfer List");
                      
                    }

                    

                    //now we are free to just add the new files in to the file list for futur reference

                    bool Exists;
                    FileEntry ThisFile1;
                   
                    foreach (_3fifty.VideoFileRow v in my73fifty.VideoFileList)
                    {

                        Exists = false;

                        foreach (FileEntry FileRef in Files)
                        {

                            // A video file counts as known only if both its name and its channel
                            // match an exported entry. Passed transfers store processingChannel,
                            // the same value passed in here.
                            if (v.filename == FileRef.FileName)
                            {
                                if (CurrentChannel == FileRef.Channel)
                                {
                                    Exists = true;
                                }
                            }

                        }
                        if (Exists == false)
                        {
                            // New entries are tagged AllocatedForTransfer with their file type,
                            // which TransferFiles uses to choose the video or image parameters.
                            ThisFile1.Channel = processingChannel;
                            ThisFile1.Exported = false;
                            ThisFile1.FileName = v.filename;
                            ThisFile1.TimeDate = DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString();
                            ThisFile1.Status = FileStatus.AllocatedForTransfer; ;
                            ThisFile1.fileType = F_type.VIDEO;
                            MarkedForTransfer.Add(ThisFile1);
                           
                        }
                    }

                    bool Exists1;
                    FileEntry ThisFile;
                    //we need to add the current table to the file lists 
                    foreach (_3fifty.ImageFileRow v in my73fifty.ImageFileList)
                    {
                        Exists1 = false;

                        foreach (FileEntry FileRef in Files)
                        {

                            // An image file counts as known if its name matches an entry on any
                            // channel.
                            if (v.filename == FileRef.FileName)
                            {
                                    Exists1 = true;
                            }

                        }
                        if (Exists1 == false)
                        {
                            ThisFile.Channel = processingChannel;
                            ThisFile.Exported = false;
                            ThisFile.FileName = v.filename;
                            ThisFile.TimeDate =DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString();
                            ThisFile.Status = FileStatus.AllocatedForTransfer;
                            ThisFile.fileType = F_type.IMAGE;
                            MarkedForTransfer.Add(ThisFile);
                            
                        }
                    }

                    //if there are new files we now need to copy all the subsequent files from
                    ///the files that were marked for transfer
                    foreach (FileEntry f in MarkedForTransfer)
                    {
                        Files.Add(f);
                    }


                    ////acually transfer all the files so they dont need to be copied twice if this is an auto transfer 
                    foreach (FileEntry f in Files)
                    {

                        // After the earlier removal, the only unexported entries are the ones just
                        // added. TransferFileList therefore ends up holding the same files as
                        // MarkedForTransfer, in the same order.
                        if ((f.Exported == false) && (f.Status == FileStatus.AllocatedForTransfer))
                        {

                            SendCommentary(f.FileName + " listed for transfer");
                         
                            TransferFileList.Add(f);



                        }

                    }
                    if (TransferFileList.Count == 0)
                    {
                        SendCommentary("No New Files on Channel  " + (processingChannel + 1).ToString());
                    }

            }
            catch (Exception e)
            {
                myPIC.srcApp.ERR_FILE.WriteLine("ERROR:\tSchedular:findNewFiles)\t " + e.Message + "\t" + e.StackTrace);
                myPIC.srcApp.ERR_FILE.Close();
                Application.Exit();

            }
        }//findNewFiles
        /// <summary>
        /// Logs all four channel states while a cycle runs, then passes the event to the state
        /// machine. ProcessSchedule itself returns at once when no cycle is running.
        /// </summary>
        private void myPIC_ConnChangeState(object sender, EventArgs e)
        {
            if (SchedularRunning)
            {
                SendCommentary("Connection Status  is Now");
                
                string sChan;
                for (int Ch = 0; Ch < PIC.CHANCNT; Ch++)
                {
                    sChan = "Channel  " + (Ch + 1).ToString() + " status = " + myPIC.picParams.USBConnections[Ch].ToString();
                    SendCommentary(sChan);

                }
            }
            ProcessSchedule();
        }
        public void SendCommentary(string Comment)
        {
            try
            {
                lock (CommentaryList)
                {
                    // The blank line added after each comment separates entries in the display.
                    CommentaryList.Add(Comment + "\r\n\r\n");
                }
                CommentaryUpdate(this,new EventArgs());
            }
            catch (Exception e)
            {
                myPIC.srcApp.ERR_FILE.WriteLine("ERROR:\tSendCommentry()\t " + e.Message + "\t" + e.StackTrace);
                myPIC.srcApp.ERR_FILE.Close();
                Application.Exit();

            }
        }
        /// <summary>
        /// Ends the current channel. It marks the channel FilesTransFerComplete, then either stops,
        /// ends the cycle, or starts the next WaitingToRun channel.
        /// </summary>
        internal void Continue()
        {

            //so set state to nothing
            

            try
            {
               
                SchedStats[processingChannel] = SchedState.FilesTransFerComplete;
                if (TransferFileList.Count != 0)
                {
                    SendCommentary("Transfer Complete on Channel  " + (processingChannel + 1).ToString());
                }
                
                processingChannel = -1;



                //1 we now need to find the next channel that needs processing and call processSchedule
                //have to search from where we are at the moment
                // if it is -1 start from the begiiing of the chanParams list
                int CurrentChannel = 0;
                

                // Scanning from 0 works because channels already handled are no longer
                // WaitingToRun. For example, with states Complete, Disabled, WaitingToRun,
                // Disabled, the scan ends at index 2.
                while ((CurrentChannel < PIC.CHANCNT) && (SchedStats[CurrentChannel] != SchedState.WaitingToRun  ))
                    CurrentChannel++;
                

               // A stop takes priority over any remaining channel. Clearing SchedularEnabled keeps
               // the timer from starting a new cycle even if it is enabled again.
               if (StopCommandIssued)
                {
                    StopCommandIssued = false;
                    SchedularEnabled = false;
                    SchedTimer.Enabled = false;
                    

                    myPIC.DisableUSBs();

                    myPIC.srcApp.timer1.Stop();
                   myPIC.srcApp.timer1.Enabled = false;
                   SchedularRunning = false;
                    toggleButtons = true;
                    SendCommentary("Schedule Exited \r\n");
                    return;
                }
                // Every channel is handled, so the USB connections are turned off and the
                // countdown is restarted for the next period.
                if (CurrentChannel >= PIC.CHANCNT)
                {
                    myPIC.DisableUSBs();
                    //we have reached the end of the channel list so the schedule
                    //is complete
                    myPIC.srcApp.timer1.Stop();
                    myPIC.srcApp.timer1.Enabled = false;
                    SchedularRunning = false;
                    //restart the schedule timer
                    myPIC.DisableUSBs();
                    myPIC.srcApp.timer1.Enabled = false;

                    SendCommentary("Schedule Complete for this Cycle \r\n");
                    SchedTimer.Enabled = true;


                }
                else
                {
                    //we have another cahnnel to sort out
                    processingChannel = CurrentChannel;
                    myPIC.srcApp.timer1.Enabled = true;
                    // The next channel starts at WaitingToRun, so this call begins its connection
                    // attempt.
                    ProcessSchedule();
                }

            }
            catch (Exception e)
            {
                myPIC.srcApp.ERR_FILE.WriteLine("ERROR:\tSchedular:Continue()\t " + e.Message + "\t" + e.StackTrace);
                myPIC.srcApp.ERR_FILE.Close();
                Application.Exit();

            }
        }


    }
}
