/*
 * Wraps a native library of EXT functions to work with files on an external device: checking for a
 * connection, listing its stream files into VideoFileList and its data files into ImageFileList,
 * deleting files, and copying a file to a local folder. RefreshFileList connects and rebuilds both
 * lists, while the transfer methods report progress through ref arguments and stop early once
 * TransferCancelled is set. Names cross the boundary as zero-terminated byte arrays converted by
 * StringToCharArray and CharArrayToString. The listing and data-transfer calls reuse shared output
 * fields such as pFilename, TimeStamp and dataFileCnt. After a successful copy with the pipeline
 * schedule selected, the file is renamed by ConvertToPipelineName and the rename is logged to a
 * shared commentary list.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.IO;

namespace Quad
{
    public class _3fifty
    {
        /// <summary>
        /// Declared public, unlike the other imports, so code outside this class can end the device
        /// connection.
        /// </summary>
        [DllImport("GetMPGDll.dll")]
        public static extern void EXTDisConnect();

        /// <summary>
        /// One row of the image list; every value is a preformatted display string, and Chkd starts
        /// false for each new row.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct ImageFileRow
        {
            public bool Chkd;
            public string filename;
            public string size;
            public string CreationDate;
        }
        public List<VideoFileRow> VideoFileList = new List<VideoFileRow>();

        public List<ImageFileRow> ImageFileList = new List<ImageFileRow>();

        /// <summary>
        /// One row of the video list: duration as hh:mm:ss, video rate in Mbps, a fixed audio rate
        /// text and a day-first date.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct VideoFileRow
        {
            public bool Chkd;
            public string filename;
            public string duration;
            public string videoRate;
            public string audioRate;
            public string CreationDate;
        }

        /// <summary>
        /// Filled by EXTMainGetStreamFileInformation; only VideoRate is read, for the Mbps text.
        /// </summary>
        public struct videoAudioRate
        {
            public byte VideoRate;
            public byte VideoResolution;
            public byte AudioRate;
        }

        /// <summary>
        /// Filled by the info calls; the year is split over two bytes and rebuilt as yearMSB * 256
        /// + yearLSB, e.g. 1 and 4 give 260.
        /// </summary>
        public struct timeStamp
        {
            public byte second;
            public byte minute;
            public byte hour;
            public byte mday;
            public byte mon;
            public byte yearLSB;
            public byte yearMSB;
        }
        /// <summary>
        /// Each transfer method starts at Unknown and replaces it with Passed, Failed or Cancelled
        /// before returning.
        /// </summary>
        public enum TransferResult { Failed, Passed, Cancelled, Unknown, ConnectionFailure }

        /// <summary>
        /// Polled after EXTgetFileInit; each call updates state and PctRead.
        /// </summary>
        [DllImport("GetMPGDll.dll")]
        static extern short EXTgetFile(ref byte state, ref short PctRead);
        [DllImport("GetMPGDll.dll")]
        static extern short EXTgetFileInit(ref byte fiftyFile, ref byte DestPath, ref Int64 dwPhys);
        [DllImport("GetMPGDll.dll")]
        static extern short EXTMainGetNumberofStreamFiles(ref short fileCnt);
        /// <summary>
        /// The ref argument carries the result back: callers treat zero or below as no connection.
        /// </summary>
        [DllImport("GetMPGDll.dll")]
        static extern short EXTconnect(ref short Drive);
        /// <summary>
        /// Outputs are written into the shared buffers by passing their first element by ref, so
        /// each buffer must hold whatever the library writes.
        /// </summary>
        [DllImport("GetMPGDll.dll")]
        static extern Int32 EXTMainGetStreamFileInformation(uint index, ref byte pFileName, ref uint pFileHandle, ref byte pStatus, ref UInt32 pLength, ref videoAudioRate VidAudRate, ref byte pBCSystem, ref timeStamp Tstamp);

        [DllImport("GetMPGDll.dll")]
        static extern Int32 EXTMainGetDataFileInformation(uint index, ref byte pFileName, ref uint pFileHandle, ref byte pStatus, ref int pLength, ref timeStamp Tstamp);
        [DllImport("GetMPGDll.dll")]
        static extern Int32 EXTMainGetNumberOfDataFiles(ref int NumFilePtr);

        [DllImport("GetMPGDll.dll")]
        static extern short EXTMainOpenDataFile(ref byte pFileName, byte rw, ref uint fhandle);
        [DllImport("GetMPGDll.dll")]
        static extern short EXTMainReadDataFile(uint fileHandle, int dataBufferSize, ref byte pVbDataBuffer);
        [DllImport("GetMPGDll.dll")]
        static extern Int16 EXTMainDeleteStreamFileEx(byte Dev, ref byte pFileName);
        [DllImport("GetMPGDll.dll")]
        static extern Int16 EXTMainDeleteDataFileEx(byte Dev, ref byte pFileName);

        public MainApp srcApp;

        /// <summary>
        /// Shared 80-byte output buffers reused by each info call; pFilename keeps the last name
        /// read, which TransferDataFile then passes to EXTMainOpenDataFile.
        /// </summary>
        private byte[] pFilename = new byte[80];
        private byte[] pStatus = new byte[80];
        private byte[] p3VideoAudioRate = new byte[80];
        private byte[] pBCSystem = new byte[80];
        private byte[] pCreationDate = new byte[80];

        private videoAudioRate VideoAudioRate = new videoAudioRate();
        private timeStamp TimeStamp = new timeStamp();
		
        /// <summary>
        /// Both counts stay -1 until a native count call overwrites them.
        /// </summary>
        private short fileCnt = -1;
        private int dataFileCnt = -1;

        // File Transfer
        private const int BUF_SIZE = 8192;
        private const int IMAGE = 0;
        private const int VIDEO = 1;
        /// <summary>
        /// Filled through WMI by TransferVideoFile before each video transfer.
        /// </summary>
        private long free_space_bytes = 0;
        private long disc_size_bytes = 0;
        /// <summary>
        /// The transfer methods take ref parameters with these same names, which hide these fields,
        /// so progress goes to the caller's variables.
        /// </summary>
        private short FileTransferProgValue = 0;
        private string CurrentText = "";
        /// <summary>
        /// TransferCancelled is checked once per chunk or poll and is not reset here, so while it
        /// stays set a later transfer returns Cancelled at its first check.
        /// </summary>
        public bool DeletingFiles = false;
        public bool TransferCancelled = false;

        private uint pFileHandle, pLength;

        public struct Inifile
        {
            public string Prefix;
            public string Directory;
        }

        public _3fifty(MainApp mapp)
        {
            srcApp = mapp;
        }

        /// <summary>
        /// Zero-pads to two digits only below 10: 5 gives "05", 123 stays "123".
        /// </summary>
        string Pad(byte Num)
        {
            if (Num < 10)
                return "0" + Num.ToString();
            else return Num.ToString();
        }

        /// <summary>
        /// Maps each byte before the first zero to one char, e.g. {65, 66, 0} gives "AB"; the
        /// buffer must contain a zero or the scan runs past its end and throws.
        /// </summary>
        string CharArrayToString(byte[] Cstring)
        {
            string s = "";
            int i = 0;
            while (Cstring[i++] != 0);
            // The scan stops one past the terminator, so step back to get the length.
            i--;
            char[] cs = new char[i];
            for (int j = 0; j < i; j++) cs[j] = (char)Cstring[j];
            s = new string(cs);
            return s;
        }

        /// <summary>
        /// Writes each char's low byte and then a terminating zero, so Cstring needs at least
        /// Length + 1 bytes, as every caller allocates.
        /// </summary>
        void StringToCharArray(byte[] Cstring, ref string CSharpString)
        {
            int i;
            for (i = 0; i < CSharpString.Length; i++)
                Cstring[i] = (byte)CSharpString[i];
            Cstring[i] = 0;
        }

        /// <summary>
        /// Any exception from the native call is logged and reported as not connected.
        /// </summary>
        public bool IsThereA73FiftyConnected()
        {
            try
            {
                short error_code = -1;
                EXTconnect(ref error_code);
                if (error_code <= 0)
                    return false;
                else 
                    return true;
            }
            catch (Exception SomeException)
            {
                srcApp.ERR_FILE.WriteLine("ERROR:\t73fifty:IsThereA73FiftyConnected()\t " + SomeException.Message + "\t" + SomeException.StackTrace);
                srcApp.ERR_FILE.Close();
                return false;
            }
        }

        /// <summary>
        /// Clears both lists and then refills them from the device, returning false without listing
        /// if the connection check fails and true once both loops finish. An exception part-way
        /// through leaves the lists partly filled and returns false.
        /// </summary>
        public bool	 RefreshFileList()
        {
            try
            {
                int dataBufferSize = 0;
                string fn = "";
                VideoFileRow VideoRow;
                ImageFileRow ImageRow;
                short error_code = -1;

                VideoFileList.Clear();
                ImageFileList.Clear();

                EXTconnect(ref error_code);
                if (error_code <= 0)
                    return false;

                EXTMainGetNumberofStreamFiles(ref fileCnt);

                for (uint i = 0; i < fileCnt; i++)
                {
                    EXTMainGetStreamFileInformation(i, ref pFilename[0], ref pFileHandle, ref pStatus[0], ref pLength, ref VideoAudioRate, ref pBCSystem[0], ref TimeStamp);

                    int year = TimeStamp.yearMSB * 256 + TimeStamp.yearLSB;
                    // Video dates read day/month/year followed by the time.
                    string fn_Date = Pad(TimeStamp.mday) + "/" + Pad(TimeStamp.mon) + "/" + year + "  " + Pad(TimeStamp.hour) + ":" + Pad(TimeStamp.minute) + ":" + Pad(TimeStamp.second);

                    fn = CharArrayToString(pFilename);
                    CharArrayToString(pStatus);
                    CharArrayToString(pBCSystem);
                    // The length is divided by 50 and then split into hours, minutes and seconds:
                    // 183050 becomes 3661, which shows as 01:01:01.
                    pLength /= 50;
                    uint hours = pLength / 3600;
                    uint min = (pLength - hours * 3600) / 60;
                    uint sec = pLength - hours * 3600 - min * 60;

                    VideoRow.Chkd = false;
                    VideoRow.filename = fn;
                    VideoRow.duration = Pad((byte)hours) + ":" + Pad((byte)min) + ":" + Pad((byte)sec);
                    // Integer division: a VideoRate of 45 shows as "4 Mbps".
                    VideoRow.videoRate = (VideoAudioRate.VideoRate / 10).ToString() + " Mbps";
                    VideoRow.audioRate  = "256 Kbps" ;
                    VideoRow.CreationDate = fn_Date;

                    VideoFileList.Add(VideoRow);
                }

                EXTMainGetNumberOfDataFiles(ref dataFileCnt);
                int value;
                for (uint i = 0; i < dataFileCnt; i++)
                {
                    EXTMainGetDataFileInformation(i, ref pFilename[0], ref pFileHandle, ref pStatus[0], ref dataBufferSize, ref TimeStamp);

                    int year = TimeStamp.yearMSB * 256 + TimeStamp.yearLSB;
                    // Image dates put the time before the date, the reverse of the video rows.
                    string fn_Date = Pad(TimeStamp.hour) + ":" + Pad(TimeStamp.minute) + ":" + Pad(TimeStamp.second) + "  " +
                                     Pad(TimeStamp.mday) + "/" + Pad(TimeStamp.mon) + "/" + year;

                    fn = CharArrayToString(pFilename);
                    CharArrayToString(pStatus);

                    // An entry with this name is left out of the image list.
                    if (fn != "CHRONTABLE")
                    {
                        ImageRow.Chkd = false;
                        ImageRow.filename = fn;
                        // Shifting right by 10 divides by 1024 and rounds down: 5000 bytes show as
                        // "4 kb".
                        value = dataBufferSize >> 10;
                        ImageRow.size = value.ToString() + " kb";
                        ImageRow.CreationDate = fn_Date;

                        ImageFileList.Add(ImageRow);
                    }
                }
            }
            catch (Exception SomeException)
            {
                srcApp.ERR_FILE.WriteLine("ERROR:\t73fifty:RefreshFileList\t " + SomeException.Message + "\t" + SomeException.StackTrace);
                srcApp.ERR_FILE.Close();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sends the name as a zero-terminated byte array with device 0 and returns the library's
        /// result unchanged, or -1 if the call throws.
        /// </summary>
        public int DeleteVideoFile(string FromFilename)
        {
            try
            {
                byte[] pFilename = new byte[FromFilename.Length + 1];
                StringToCharArray(pFilename, ref FromFilename);
                int del_count = EXTMainDeleteStreamFileEx(0, ref pFilename[0]);
                return del_count;
            }
            catch (Exception SomeException)
            {
                srcApp.ERR_FILE.WriteLine("ERROR:\t73fifty:DeleteFile()\t " + SomeException.Message + "\t" + SomeException.StackTrace);
                srcApp.ERR_FILE.Close();
                return -1;
            }
        }

        /// <summary>
        /// Same as DeleteVideoFile, but removes a data file.
        /// </summary>
        public int DeleteImageFile(string FromFilename)
        {
            try
            {
                byte[] pFilename = new byte[FromFilename.Length + 1];
                StringToCharArray(pFilename, ref FromFilename);
                int del_count = EXTMainDeleteDataFileEx(0, ref pFilename[0]);
                return del_count;
            }
            catch (Exception SomeException)
            {
                srcApp.ERR_FILE.WriteLine("ERROR:\t73fifty:DeleteFile()\t " + SomeException.Message + "\t" + SomeException.StackTrace);
                srcApp.ERR_FILE.Close();
                return -1;
            }
        }

        /// <summary>
        /// Copies one data file from the device into a .jpg under ToFilePath in chunks of up to
        /// BUF_SIZE bytes. The output file is created first, then the data file list is searched
        /// for FromFilename, whose entry supplies the size and leaves its name in pFilename for the
        /// open call.
        /// </summary>
        public TransferResult TransferDataFile(string FromFilename, string ToFilePath, string path, ref short FileTransferProgValue, ref string CurrentText)
        {
            uint fhandle = 0;
            short sts;
            int dataBufferSize = 0;
            int len = 0;
            Int64 TransferredBytes = 0;
            uint buf_count = 0;
            string fn_Date = "";

            string temp = "";
            byte[] VbDataBuffer = new byte[BUF_SIZE+4];
            TransferResult ErrorCode = TransferResult.Unknown;
            // ToFilePath is joined without a separator, so it must already end in one, and
            // ChangeExtension replaces any extension in the device name.
            string ToFileName = System.IO.Path.ChangeExtension(ToFilePath + FromFilename, "jpg");
            FileStream myStream = new FileStream(ToFileName, FileMode.Create, FileAccess.Write, FileShare.Read);
            try
            {
                EXTMainGetNumberOfDataFiles(ref dataFileCnt);

                // Breaking on the first match keeps pFilename, dataBufferSize and TimeStamp set
                // for that file.
                for (uint i = 0; i < dataFileCnt; i++)
                {
                    EXTMainGetDataFileInformation(i, ref pFilename[0], ref pFileHandle, ref pStatus[0], ref dataBufferSize, ref TimeStamp);
                    temp = CharArrayToString(pFilename);
                    if (temp == FromFilename)
                    {
                        int year = TimeStamp.yearMSB * 256 + TimeStamp.yearLSB;
                        fn_Date = Pad(TimeStamp.hour) + ":" + Pad(TimeStamp.minute) + ":" + Pad(TimeStamp.second) + "  " +
                                  Pad(TimeStamp.mday) + "/" + Pad(TimeStamp.mon) + "/" + year;
                        break;
                    }
                }
                // temp holds the last name read, so it differs from FromFilename only when nothing
                // matched, including when the count is zero.
                if (temp != FromFilename)
                {
                    myStream.Close();
                    ErrorCode = TransferResult.Failed;
                    return ErrorCode;
                }
                // dataBufferSize now counts down the bytes still to read, while len keeps the
                // total for the percentage.
                len = dataBufferSize;
                EXTMainOpenDataFile(ref pFilename[0], 3, ref fhandle);
                TransferredBytes = 0;
                while (dataBufferSize != 0)
                {
                    // The last chunk may be shorter: 20000 bytes are read as 8192, 8192 and 3616.
                    int byteCnt = dataBufferSize > BUF_SIZE ? BUF_SIZE : dataBufferSize;
                    sts = EXTMainReadDataFile(fhandle, byteCnt, ref VbDataBuffer[0]);
                    if (TransferCancelled)
                    {
                        myStream.Close();
                        ErrorCode = TransferResult.Cancelled;
                        return ErrorCode;
                    }
                    if (sts != 0)
                    {
                        myStream.Close();
                        ErrorCode = TransferResult.Failed;
                        return ErrorCode;
                    }
                    // The first two buffer bytes, taken little-endian, must equal the requested
                    // count; the file data itself starts at offset 4.
                    if ((VbDataBuffer[0] + (VbDataBuffer[1] << 8)) != byteCnt)
                    {
                        myStream.Close();
                        ErrorCode = TransferResult.Failed;
                        return ErrorCode;
                    }

                    dataBufferSize -= byteCnt;
                    myStream.Write(VbDataBuffer, 4, byteCnt);
                    buf_count++;
                    TransferredBytes += byteCnt;
                    // Progress is measured against the total: after 16384 of 20000 bytes the
                    // integer result is 81.
                    int percent = (int)(100L * TransferredBytes) / len;
                    FileTransferProgValue = (short)percent;
                    CurrentText = "Current: (" + FromFilename + ")-" + percent + " percent complete";
                }
                ErrorCode = TransferResult.Passed;
                myStream.Close();

                // Convert VBOX Image File Name to Pipeline Format////////////////////////////////////////////////////////////////////
                if (srcApp.PipelineSchedSelected == true)
                {
                    string oldName = ToFilePath + FromFilename + ".jpg";
                    string newName = ToFilePath + ConvertToPipelineName(FromFilename, srcApp.pipeLineButtons1.ChanToPipeCamera(srcApp.myShed.processingChannel));
                    FileInfo file = new FileInfo(oldName);
                    file.MoveTo(newName + ".jpg");
                    oldName = System.IO.Path.GetFileName(oldName);
                    newName = System.IO.Path.GetFileName(newName);
                    // The list is locked while adding so other users that lock it do not
                    // interleave.
                    lock (srcApp.myShed.CommentaryList)
                        srcApp.myShed.CommentaryList.Add("File Name Converted from " + oldName + " to " + newName);
                }

                return ErrorCode;
            }
            catch (Exception)
            {
                myStream.Close();
                ErrorCode = TransferResult.Failed;
                return ErrorCode;
            }
        }

        /// <summary>
        /// Lets the library copy one stream file into ToFilePath: EXTgetFileInit starts the copy
        /// and reports its size in Phylen, then EXTgetFile is polled until state becomes nonzero.
        /// Total and free space of the drive holding path are read beforehand.
        /// </summary>
        public TransferResult TransferVideoFile(string FromFilename, string ToFilePath, string path, ref short FileTransferProgValue, ref string CurrentText)
        {
            Int64 Phylen = 0;
            byte state = 0;
            short PctRead = 0;
            short sts;
            TransferResult ErrorCode = TransferResult.Unknown;
            FileTransferProgValue = 0;

            byte[] pFilename = new byte[FromFilename.Length + 1];
            byte[] pDestPath = new byte[ToFilePath.Length + 1];
            StringToCharArray(pFilename, ref FromFilename);
            StringToCharArray(pDestPath, ref ToFilePath);

            free_space_bytes = 0;
            disc_size_bytes = 0;

            // These WMI steps run before the try block, so their exceptions reach the caller
            // rather than becoming Failed; GetPathRoot gives "C:\" and removing the last character
            // leaves "C:", the deviceid form the query uses.
            string drive = System.IO.Path.GetPathRoot(path);
            drive = drive.Remove(drive.Length - 1, 1);
            System.Management.ManagementObject disk = new System.Management.ManagementObject("win32_logicaldisk.deviceid='" + drive + "'");
            disk.Get();
            disc_size_bytes = Int64.Parse(disk["Size"].ToString());
            free_space_bytes = Int64.Parse(disk["FreeSpace"].ToString());
            

            try
            {
                sts = EXTgetFileInit(ref pFilename[0], ref pDestPath[0], ref Phylen);
                // Refused when 512 times Phylen exceeds 90 percent of free space: with 1,000,000
                // bytes free, a Phylen of 1800 (921,600) is refused, and sts = -1 routes it to
                // Failed.
                if ((512 * Phylen) > (free_space_bytes * 0.9))
                {
                    System.Windows.Forms.MessageBox.Show("Disc Out Of Memory Failure", "73fifty", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    sts = -1;
                }
                if (sts == 0)
                {
                    // state stays 0 until the library signals completion, and PctRead is passed
                    // straight on as progress.
                    while (state == 0)
                    {
                        sts = EXTgetFile(ref state, ref PctRead);
                        if (sts != 0)
                        {
                            ErrorCode = TransferResult.Failed;
                            return ErrorCode;
                        }
                        if (TransferCancelled == true)
                        {
                            ErrorCode = TransferResult.Cancelled;
                            return ErrorCode;
                        }
                        FileTransferProgValue = PctRead;
                        CurrentText = "Current: (" + FromFilename + ")-" + PctRead + " percent complete";
                    }

                    // Convert VBOX Stream File Name to Pipeline Format////////////////////////////////////////////////////////////////////
                    if (srcApp.PipelineSchedSelected == true)
                    {
                        string oldName = ToFilePath + FromFilename + ".mpg";
                        string newName = ToFilePath + ConvertToPipelineName(FromFilename, srcApp.pipeLineButtons1.ChanToPipeCamera(srcApp.myShed.processingChannel));
                        FileInfo file = new FileInfo(oldName);
                        file.MoveTo(newName + ".mpg");
                        oldName = System.IO.Path.GetFileName(oldName);
                        newName = System.IO.Path.GetFileName(newName);
                        lock (srcApp.myShed.CommentaryList)
                            srcApp.myShed.CommentaryList.Add("File Name Converted from " + oldName + " to " + newName);
                    }
                }
                else
                {
                    ErrorCode = TransferResult.Failed;
                    return ErrorCode;
                }
                ErrorCode = TransferResult.Passed;
                return ErrorCode;
            }
            catch (Exception )
            {
                ErrorCode = TransferResult.Failed;
                return ErrorCode;
            }
        }

        ///  <summary>
        /// This routine renames the file as per pipeline specification.  From ddmmyyhhmmss   
        /// to                                                              YYYY-mmdd-hhmmss-Prefix-channel 
        /// </summary>
        private string ConvertToPipelineName(string FromFilename, string channel)
        {
            // Fixed two-character slices up to offset 10 need FromFilename to have at least 12
            // characters, or Substring throws.
            string year, month, day, hour, min, sec;
            string PipelineFileName = "";
            string Prefix = srcApp.myPIC.picParams.PipelineParams.Prefix;

            day = FromFilename.Substring(0, 2);
            month = FromFilename.Substring(2, 2);
            year = "20" + FromFilename.Substring(4, 2);
            hour = FromFilename.Substring(6, 2);
            min = FromFilename.Substring(8, 2);
            sec = FromFilename.Substring(10, 2);

            // Month comes before day in the output although day is first in the input:
            // "112233445566" with prefix P and channel C gives "2033-2211-445566-P-C".
            PipelineFileName = year + "-" + month + day + "-" + hour + min + sec + "-" + Prefix + "-" + channel;

            return PipelineFileName;
        }
    }
}
