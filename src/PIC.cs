namespace Quad
{
    using System;
    using System.Collections.Generic;
    using System.IO.Ports;
    using System.Windows.Forms;
    using System.Xml.Serialization;
    using System.IO;


    public class PIC
    {


        /// <summary>
        /// Settings file path: the constructor checks that it exists, and SerialiseToFile writes to
        /// it.
        /// </summary>
        string lclParamsFile = "c://PICINI.xml";
        /// <summary>
        /// Line1 and Line2 keep the last padded text of each display line, because WriteLine
        /// resends both lines on every call; a line never written is sent as an empty string.
        /// </summary>
        string Line1 = "";
        string Line2 = "";

        // New Message Line 1 (followed by where to start)
        string New1 = "" + (char)0x01;
        // New Message Line 2 (followed by where to start)
        string New2 = "" + (char)0x02;
        // Current On (_) 
        string CurrOn = "" + (char)0x06;
        // Ring Bell  - do a bleep
        string Bell = "" + (char)0x07;
        // Back Space 
        string BS = "" + (char)0x08;
        // Current Off (_)
        string CurrOff = "" + (char)0x09;
        // LineFeed  
        string LF = "" + (char)0x0A;
        // Cls 
        string Cls = "" + (char)0x0C;
        // CR  
        string CR = "" + (char)0x0D;


        // *******************  CHANNEL CONTROL EQUATES ************************************
        // - attach to all device/anything switching USBchannels (U9/U1000)
        byte[] USBChan1On = { 0x80, 0x01 };  // U9 
        /// <summary>
        /// Each USB message is 0x80 followed by a one-bit channel mask (0x01, 0x02, 0x04, 0x08 for
        /// channels 1 to 4), and USB_Select sends exactly two bytes of one of them.
        /// </summary>
        byte[] USBChan2On = { 0x80, 0x02 };
        byte[] USBChan3On = { 0x80, 0x04 };
        byte[] USBChan4On = { 0x80, 0x08 };
        byte[] USBAllOff = { 0x80, 0x00 };

        /// <summary>
        /// These one-byte masks are never sent alone: SwitchOnAllPipelineChans adds the masks of
        /// the chosen channels into the second byte of TwelveVoltsMess, so channels 1 and 3 give
        /// 0x01 + 0x04 = 0x05.
        /// </summary>
        byte[] TwelveVoltsChan1On = { 0x01 };  // U1000
        byte[] TwelveVoltsChan2On = { 0x02 };
        byte[] TwelveVoltsChan3On = { 0x04 };
        byte[] TwelveVoltsChan4On = { 0x08 };
        byte[] TwelveVoltsAllOff = { 0x00 };
        /// <summary>
        /// Shared two-byte send buffer; both switch methods overwrite both bytes before each write,
        /// so nothing from an earlier message carries over.
        /// </summary>
        byte[] TwelveVoltsMess = { 0x00, 0x00 };

        /// <summary>
        /// LED messages start with 0x82 and use the same bit-per-channel layout as the USB
        /// messages; LEDAllOff clears every LED in one write.
        /// </summary>
        byte[] LEDAllOff = { 0x82, 0x00 };
        byte[] LED1On = { 0x82, 0x01 };  // U9 
        byte[] LED2On = { 0x82, 0x02 };
        byte[] LED3On = { 0x82, 0x04 };
        byte[] LED4On = { 0x82, 0x08 };

        /// <summary>
        /// Sizes every per-channel array and bounds every channel loop; the switch statements
        /// handle only channels 1 to 4, so raising this alone would leave the added channels
        /// without messages.
        /// </summary>
        public const int CHANCNT = 4;

        /// <summary>
        /// Channel lifecycle: TryUSB_Port sets Querying, ConnectionTimer_Tick turns it into Active
        /// or Disconnected and demotes an earlier Active to Connected, and DisableUSBs sets every
        /// channel to Disconnected.
        /// </summary>
        public enum USBState { Unknown = 0, Connected, Disconnected, Querying, Active };

        public MainApp srcApp;
        /// <summary>
        /// Raised once per finished channel check, after the channel state has been updated.
        /// </summary>
        public event EventHandler ConnChangeState;

        /// <summary>
        /// With System.Windows.Forms imported, this is a Forms timer, so its ticks run on the UI
        /// thread between other UI work rather than alongside it.
        /// </summary>
        Timer ClockTimer = new Timer();
        /// <summary>
        /// Counts one-second ticks since TryUSB_Port reset it to zero; the check runs on the tick
        /// that finds it equal to connectionTimeout, so with 15 that is the sixteenth tick, about
        /// 16 seconds after the start.
        /// </summary>
        uint connectionTimerCount;
        const int connectionTimeout = 15;
        System.Windows.Forms.Timer ConnectionTimer = new System.Windows.Forms.Timer();



        /// <summary>
        /// Per-channel output settings: Prefix defaults to V1..V4 or I1..I4, Path defaults to the C
        /// drive root, and Auto on a video channel marks it for SwitchOnAllPipelineChans.
        /// </summary>
        public struct ChanSettings
        {
            public string Prefix;
            public string Path;
            public bool Auto;
        };
        
        /// <summary>
        /// Saved and loaded as a whole by XmlSerializer, which maps these public fields by name, so
        /// renaming or retyping one changes the layout PICINI.xml must match.
        /// </summary>
        public struct PicParams
        {
            public int SchedularPeriod;
            public bool PipeLineModeEnabled;
            public int BaudRate;
            public string ComPort;
            public int DataBits;
            public StopBits stopBits;
            public Parity parity;
            public USBState[] USBConnections;
            public ChanSettings[] VideoChanParams;
            public ChanSettings[] ImageChanParams;
            public ChanSettings PipelineParams;
        };


        // Serial Port Connection
        SerialPort SP1;
        /// <summary>
        /// Holds both the port settings and the live channel states; a successful file load
        /// replaces the whole struct, arrays included.
        /// </summary>
        public PicParams picParams;

        // Start the Comm Port & the Queue Monitor Thread
        public PIC(MainApp mapp)
        {
            // Any failure during start-up is logged, and the application exits rather than running
            // with a half-configured port.
            try
            {
            srcApp = mapp;
            // The arrays are filled before the file is looked at, so a failed load, which leaves
            // picParams untouched, still has four channels of defaults.
            picParams.USBConnections = new USBState[CHANCNT];
            picParams.VideoChanParams = new ChanSettings[CHANCNT];
            picParams.ImageChanParams = new ChanSettings[CHANCNT];
            int i = 0;
            for (i = 0; i < CHANCNT; i++)
            {
                picParams.USBConnections[i] = USBState.Unknown;
                picParams.VideoChanParams[i].Auto = false;
                picParams.VideoChanParams[i].Path = "c:\\";
                picParams.VideoChanParams[i].Prefix ="V" + (i +1 ).ToString();
                picParams.ImageChanParams[i].Auto= false;
                picParams.ImageChanParams[i].Path = "c:\\";
                picParams.ImageChanParams[i].Prefix = "I" + (i + 1).ToString();
            }
            picParams.PipelineParams.Path = "c:\\";
            
            


            // The port object must exist before either branch, since both set its properties, and
            // SetDefaults writes to it directly.
            SP1 = new SerialPort();

            FileInfo paramsFileInfo = new FileInfo(lclParamsFile);
            if (paramsFileInfo.Exists)
            {
                // Settings come from the file and are then copied onto the port; if reading fails,
                // FileToSerialise falls back to defaults itself.
                FileToSerialise();
                SP1.PortName = picParams.ComPort;
                SP1.BaudRate = picParams.BaudRate;
                SP1.DataBits = picParams.DataBits;
                SP1.Parity = picParams.parity;
                SP1.StopBits = picParams.stopBits;
            }
            else
            {
                // With no file yet, port defaults are filled and written so the next start finds a
                // file.
                SetDefaults();
                SerialiseToFile();
            }
            // Set up the clock display timer

            ClockTimer.Interval = 500; // Half a second
            ClockTimer.Tick += new EventHandler(ClockTimer_Tick);
            ClockTimer.Enabled = true;

            // Prepare the Connection Timer
            ConnectionTimer.Interval = 1000;
            ConnectionTimer.Tick += new EventHandler(ConnectionTimer_Tick);
            // Left disabled until TryUSB_Port starts a channel check.
            ConnectionTimer.Enabled = false;

            // Opened only after all port settings are applied; the screen is cleared and the date
            // drawn straight away instead of waiting for the first tick.
            SP1.Open();
            ClearScreen();
            DisplayDate();
            }
            catch (Exception e)
            {
                srcApp.ERR_FILE.WriteLine("ERROR:\tPIC(MainApp mapp)\t " + e.Message + "\t" + e.StackTrace);
                srcApp.ERR_FILE.Close();
                Application.Exit();
            }
        }

        /// <summary>
        /// Sets the serial fields of picParams to COM1 at 9600 baud, 8 data bits, no parity and one
        /// stop bit, sets SchedularPeriod to 6, and copies the port values onto SP1; the channel
        /// arrays are left as they are.
        /// </summary>
        private void SetDefaults()
        {
            try
            {
                picParams.SchedularPeriod = 6;
                picParams.BaudRate = 9600;
                picParams.ComPort = "COM1";
                picParams.DataBits = 8;
                picParams.parity = Parity.None;
                picParams.stopBits = StopBits.One;
                SP1.PortName = picParams.ComPort;
                SP1.BaudRate = picParams.BaudRate;
                SP1.DataBits = picParams.DataBits;
                SP1.Parity = picParams.parity;
                SP1.StopBits = picParams.stopBits;
            }
            catch (Exception e)
            {
                srcApp.ERR_FILE.WriteLine("ERROR:\tPIC:SetDefaults\t " + e.Message + "\t" + e.StackTrace);
                srcApp.ERR_FILE.Close();
                Application.Exit();
            }

        }

        /// <summary>
        /// Loads picParams from the settings file; on any read or parse error it shows a message
        /// box, restores defaults and rewrites the file, so a damaged file is replaced.
        /// </summary>
        public void FileToSerialise()
        {
            FileStream sw = new FileStream(Path.Combine(Path.GetTempPath(), "tmp3.xml"), FileMode.Create);

            #region FileToSerialise
            try
            {
                sw.Close();
                sw = new FileStream("c://PICINI.xml", FileMode.Open);
                XmlSerializer serializer = new XmlSerializer(typeof(PicParams));
                // picParams is assigned only if deserialisation succeeds, so on failure the
                // earlier values stay in place.
                picParams = (PicParams)serializer.Deserialize(sw);
                sw.Close();
            }
            catch (Exception)
            {
                MessageBox.Show("Error in reading INI file - Default values loaded","INIT FILE ERROR", MessageBoxButtons.OK);
                SetDefaults();
                sw.Close();
                SerialiseToFile();
            }
            #endregion
        }

        /// <summary>
        /// Writes the whole of picParams, including the current channel states, over the settings
        /// file; a write failure ends the application.
        /// </summary>
        public void SerialiseToFile()
        {
            #region SerialiseToFile

            try
            {
                TextWriter writer = new StreamWriter(lclParamsFile);
                XmlSerializer serializer = new XmlSerializer(typeof(PicParams));
                serializer.Serialize(writer, picParams);
                writer.Close();
            }
            catch (Exception e)
            {
                srcApp.ERR_FILE.WriteLine("ERROR:\tPIC:FileToSerialise()\t " + e.Message + "\t" + e.StackTrace);
                srcApp.ERR_FILE.Close();
                Application.Exit();
            }
            #endregion

        }

        /// <summary>
        /// Runs every second while a check is pending: it counts down on the status labels until
        /// connectionTimerCount reaches connectionTimeout, then decides the querying channel's
        /// state.
        /// </summary>
        public void ConnectionTimer_Tick(object sender, System.EventArgs e)
        {
            try
            {
                int i = 0;

                if (connectionTimerCount == connectionTimeout)
                {
                    // Only one channel may be Active: any earlier Active one drops back to
                    // Connected before the new result is set.
                    for (i = 0; i < CHANCNT; i++)
                    {
                        if (picParams.USBConnections[i] == USBState.Active)
                            picParams.USBConnections[i] = USBState.Connected;
                    }

                    // select querying channel
                    for (i = 0; picParams.USBConnections[i] != USBState.Querying; i++) ;
                    // i now indexes the channel TryUSB_Port marked Querying, and the USB channel
                    // switched in is the one IsThereA73FiftyConnected reports on.
                    if (srcApp.my73Fifty.IsThereA73FiftyConnected())
                    {
                        picParams.USBConnections[i] = USBState.Active;
                        srcApp.myShed.SendCommentary(" 73fifty found on Channel  " + (i + 1).ToString());
                    }
                    else
                    {
                        picParams.USBConnections[i] = USBState.Disconnected;
                        srcApp.ManStatus.Text = "Connection Error !!!";
                        srcApp.myShed.SendCommentary(" Could not find 73fifty on Channel  " + (i + 1).ToString());
                    }
                    // The timer stops before ConnChangeState is raised, so handlers see a finished
                    // check and can start another.
                    ConnectionTimer.Enabled = false;
                    ConnChangeState(this, new EventArgs());
                }
                else
                {
                    connectionTimerCount++;
                    // Remaining seconds shown: after the first tick the count is 1 and 15 - 1 = 14
                    // is shown, falling to 0 on the fifteenth tick.
                    srcApp.Status.Text = "Status: Connecting in " + (connectionTimeout - connectionTimerCount).ToString();
                    // The pipeline status label is also updated, but only while
                    // PipelineSchedSelected is set on the main app.
                    if (srcApp.PipelineSchedSelected)
                    {
                        srcApp.PipelineStatus.Text = "Status: Connecting in " + (connectionTimeout - connectionTimerCount).ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                srcApp.ERR_FILE.WriteLine("ERROR:\tPIC:ConnectionTimer_tick()\t " + ex.Message + "\t" + ex.StackTrace);
                srcApp.ERR_FILE.Close();
                Application.Exit();
            }
        }

        /// <summary>
        /// Powers the outputs of every video channel whose Auto is set in one message: 0x81, then
        /// the summed channel masks. With Auto on channels 2 and 4 it sends 0x81, 0x0A, and with
        /// none set the second byte is 0. Unlike most methods here, a port error is not caught.
        /// </summary>
        public void SwitchOnAllPipelineChans()
        {
            byte chanPlusLight = 0;
            TwelveVoltsMess[0] = 0x81;
            for (int i = 0; i < CHANCNT; i++)
            {
                if (picParams.VideoChanParams[i].Auto)
                {
                    switch (i)
                    {
                        case 0: chanPlusLight += TwelveVoltsChan1On[0];
                            break;
                        case 1: chanPlusLight += TwelveVoltsChan2On[0];
                            break;
                        case 2: chanPlusLight += TwelveVoltsChan3On[0];
                            break;
                        case 3: chanPlusLight += TwelveVoltsChan4On[0];
                            break;
                    }
                }
            }                     
            TwelveVoltsMess[1] = chanPlusLight;
            SP1.Write(TwelveVoltsMess, 0, 2);
        }

        /// <summary>
        /// Sends the same 0x81 header with a zero mask, clearing every output in one write.
        /// </summary>
        public void SwitchOffAllPipelineChans()
        {
            TwelveVoltsMess[0] = 0x81;
            TwelveVoltsMess[1] = 0;
            SP1.Write(TwelveVoltsMess, 0, 2);
        }

        #region PictronMethods
        void ClockTimer_Tick(object sender, EventArgs e)
        {
            DisplayDate();
        }

        public void DisplayDate()
        {
            try
            {
                string str = "";
                DateTime dt = DateTime.Now;
                str = dt.ToShortDateString() + " " + dt.ToLongTimeString();
                WriteLine(str, 2);
            }
            catch (Exception e)
            {
                // close down ..
                srcApp.ERR_FILE.WriteLine("ERROR:\tPIC:DisplayDate()\t " + e.Message + "\t" + e.StackTrace);
                srcApp.ERR_FILE.Close();
                Application.Exit();
            }
        }

        /// <summary>
        /// Cuts input to its first 20 characters and pads with spaces to exactly 20: "Hello" gives
        /// 5 characters plus 15 spaces, and a 25-character string keeps only its first 20.
        /// </summary>
        private string PadTo20(string input)
        {
            string result = "";

            for (int i = 0; i < input.Length & i < 20; i++)
            {
                result += input[i];
            }
            if (result.Length < 21)
            {
                int padding = 20 - result.Length;

                for (int i = 0; i < padding; i++)
                {
                    result = result + " ";
                }

            }

            return result;
        }

        /// <summary>
        /// Stores the padded text as the given line, then resends both lines, each after a New1 or
        /// New2 header with two position bytes and a 150 ms pause; returns false without sending
        /// when lineNo is not 1 or 2.
        /// </summary>
        public bool WriteLine(string message, int lineNo)
        {
            ClockTimer.Stop();
            message = PadTo20(message);
            try
            {
                if ((lineNo < 1) || (lineNo > 2))
                    return false;

                if (lineNo == 1)
                {
                    Line1 = message;
                }
                else
                {
                    Line2 = message;
                }

                SP1.Write(New1 + (char)0x00 + (char)0x01);
                System.Threading.Thread.Sleep(150); // Windows battles to keep up
                SP1.Write(Line1);

                ClockTimer.Start();
                SP1.Write(New2 + (char)0x00 + (char)0x01);
                System.Threading.Thread.Sleep(150); // Windows battles to keep up
                SP1.Write(Line2);


            }
            catch (Exception e)
            {
                srcApp.ERR_FILE.WriteLine("ERROR:\tPIC:WriteLine()\t " + e.Message + "\t" + e.StackTrace);
                srcApp.ERR_FILE.Close();
                Application.Exit();

            }

            return true;
        }


        /// <summary>
        /// Sends the clear-screen code and waits half a second before anything else is written.
        /// </summary>
        private bool ClearScreen()
        {
            try
            {
                SP1.Write(Cls);
                System.Threading.Thread.Sleep(500); // Windows battles to keep up
            }
            catch (Exception e)
            {
                srcApp.ERR_FILE.WriteLine("ERROR:\tPIC:ClearScreen()\t " + e.Message + "\t" + e.StackTrace);
                srcApp.ERR_FILE.Close();
                Application.Exit();

            }
            return true;
        }


        /// <summary>
        /// Takes a 1-based channel from 1 to CHANCNT. For 3 it lights LED 3 (0x82, 0x04), switches
        /// in USB channel 3 (0x80, 0x04), marks index 2 Querying and restarts the countdown from
        /// zero.
        /// </summary>
        public void TryUSB_Port(int PortNo)
        {
            try
            {
                PortNo = PortNo - 1;
                _3fifty.EXTDisConnect();
                LED_SELECT(PortNo + 1);
                USB_Select(PortNo + 1);
                // A channel still being asked for has left the USB: only the new one is answered
                for (int i = 0; i < CHANCNT; i++)
                {
                    if (picParams.USBConnections[i] == USBState.Querying)
                        picParams.USBConnections[i] = USBState.Unknown;
                }
                picParams.USBConnections[PortNo] = USBState.Querying;
                connectionTimerCount = 0;
                ConnectionTimer.Enabled = true;
            }
            catch (Exception e)
            {
                srcApp.ERR_FILE.WriteLine("ERROR:\tPIC:TryUSB_Port()\t " + e.Message + "\t" + e.StackTrace);
                srcApp.ERR_FILE.Close();
                Application.Exit();

            }
        }

        /// <summary>
        /// Switches every USB channel and LED off, marks all channels Disconnected, cancels any
        /// pending check and saves the states to the settings file.
        /// </summary>
        public void DisableUSBs()
        {
            try
            {
                SP1.Write(USBAllOff, 0, 2);
                SP1.Write(LEDAllOff, 0, 2);
                for (int i = 0; i < CHANCNT; i++)
                {
                    picParams.USBConnections[i] = USBState.Disconnected;
                }
                ConnectionTimer.Enabled = false;
                SerialiseToFile();
            }
            catch (Exception e)
            {
                srcApp.ERR_FILE.WriteLine("ERROR:\tPIC:DisableUSBs()\t " + e.Message + "\t" + e.StackTrace);
                srcApp.ERR_FILE.Close();
                Application.Exit();

            }

        }

        /// <summary>
        /// Sends the two-byte USB message for a 1-based channel; any other number sends nothing and
        /// returns false.
        /// </summary>
        private bool USB_Select(int ChanNo)
        {
            try
            {
                switch (ChanNo)
                {
                    case 1:
                        SP1.Write(USBChan1On, 0, 2);
                        break;
                    case 2:
                        SP1.Write(USBChan2On, 0, 2);
                        break;
                    case 3:
                        SP1.Write(USBChan3On, 0, 2);
                        break;
                    case 4:
                        SP1.Write(USBChan4On, 0, 2);
                        break;
                    default:
                        return false;
                }
            }
            catch (Exception e)
            {
                srcApp.ERR_FILE.WriteLine("ERROR:\tPIC:USB_Select()\t " + e.Message + "\t" + e.StackTrace);
                srcApp.ERR_FILE.Close();
                Application.Exit();

            }
            return true;
        }
        

        /// <summary>
        /// Same mapping as USB_Select, but for the channel LEDs.
        /// </summary>
        private bool LED_SELECT(int ChanNo)
        {
            try
            {
                switch (ChanNo)
                {
                    case 1:
                        SP1.Write(LED1On, 0, 2);
                        break;
                    case 2:
                        SP1.Write(LED2On, 0, 2);
                        break;
                    case 3:
                        SP1.Write(LED3On, 0, 2);
                        break;
                    case 4:
                        SP1.Write(LED4On, 0, 2);
                        break;
                    default:
                        return false;
                }
            }
            catch (Exception e)
            {
                srcApp.ERR_FILE.WriteLine("ERROR:\tPIC:LED_SELECT()\t " + e.Message + "\t" + e.StackTrace);
                srcApp.ERR_FILE.Close();
                Application.Exit();

            }
            return true;
        }
        #endregion
    }
}
