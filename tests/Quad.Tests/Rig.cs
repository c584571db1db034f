using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Quad.Tests
{
    // A fresh working folder with its c: folder, the PIC board stand-in on the serial port and the
    // recorders' folders (73fifty/N). Each test runs on a thread of its own, which holds its forms
    // and timers and ends with it.
    public sealed class Rig : IDisposable
    {
        static readonly string Stubs = Environment.GetEnvironmentVariable("QUAD_STUBS");
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "quad-" + Guid.NewGuid().ToString("N"));
        public readonly string Export;
        readonly StringBuilder boardLog = new StringBuilder();
        readonly Process board;
        public MainApp App;

        public static void Run(Action<Rig> test, string port = "COM1")
        {
            Exception failure = null;
            var thread = new Thread(() =>
            {
                try
                {
                    Application.SetUnhandledExceptionMode(UnhandledExceptionMode.ThrowException);
                    using (var rig = new Rig(port))
                        test(rig);
                }
                catch (Exception e)
                {
                    failure = e;
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (failure != null)
                ExceptionDispatchInfo.Capture(failure).Throw();
        }

        Rig(string port)
        {
            Export = Path.Combine(Folder, "export") + "/";
            Directory.CreateDirectory(Path.Combine(Folder, "c:"));
            Directory.CreateDirectory(Export);
            Directory.SetCurrentDirectory(Folder);
            if (port == null)
                return;
            board = new Process { StartInfo = new ProcessStartInfo(Path.Combine(Stubs, "picboard"), port) { WorkingDirectory = Folder, UseShellExecute = false, RedirectStandardOutput = true } };
            board.OutputDataReceived += (s, e) => { lock (boardLog) boardLog.AppendLine(e.Data); };
            board.Start();
            board.BeginOutputReadLine();
            Assert.True(Until(() => BoardLog.Contains("PIC board on"), 10), "the PIC board stand-in starts");
        }

        public string BoardLog
        {
            get { lock (boardLog) return boardLog.ToString(); }
        }

        // What the PIC board stand-in shows, e.g. Board("LCD1") or Board("USB")
        public string Board(string key)
        {
            return File.ReadAllLines(Path.Combine(Folder, "pic-board.txt")).First(l => l.StartsWith(key + " ")).Substring(key.Length + 1);
        }

        public string Commentary
        {
            get { return App.PipelineCommentary.Text; }
        }

        public MainApp Start()
        {
            App = new MainApp();
            App.Show();
            Application.DoEvents();
            return App;
        }

        // Pumps the window's events until done, or the time is up
        public bool Until(Func<bool> done, double seconds)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!done() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return done();
        }

        // Does what shows message boxes, answering each; gives their texts
        public List<string> Answering(Action action)
        {
            var texts = new List<string>();
            var timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                {
                    texts.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                    box.Close();
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                timer.Dispose();
            }
            return texts;
        }

        public void Settings(int period = 6, string prefix = "KP12", string port = "COM1")
        {
            var settings = new PIC.PicParams
            {
                SchedularPeriod = period, BaudRate = 9600, ComPort = port, DataBits = 8, stopBits = StopBits.One, parity = Parity.None,
                USBConnections = new PIC.USBState[4], VideoChanParams = new PIC.ChanSettings[4], ImageChanParams = new PIC.ChanSettings[4],
                PipelineParams = new PIC.ChanSettings { Path = Export, Prefix = prefix },
            };
            using (var writer = new StreamWriter(Path.Combine(Folder, "c:", "PICINI.xml")))
                new XmlSerializer(typeof(PIC.PicParams)).Serialize(writer, settings);
        }

        public T Saved<T>(string file)
        {
            using (var reader = new StreamReader(Path.Combine(Folder, "c:", file)))
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
        }

        // A recording on a channel's recorder; one over a gigabyte is sparse
        public string Record(int channel, string name, long size)
        {
            string dir = Path.Combine(Folder, "73fifty", channel.ToString());
            Directory.CreateDirectory(dir);
            using (var file = File.Create(Path.Combine(dir, name)))
            {
                var data = new byte[size > 1L << 30 ? 0 : size];
                new Random((int)size).NextBytes(data);
                file.Write(data, 0, data.Length);
                file.SetLength(size);
            }
            return Path.Combine(dir, name);
        }

        // Quad.exe as a user starts it, through the Mono runtime under the program's name
        public Process Launch()
        {
            return Process.Start(new ProcessStartInfo(Path.Combine(Stubs, "Quad"), Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Quad.exe")) { WorkingDirectory = Folder, UseShellExecute = false });
        }

        public void Dispose()
        {
            if (App != null)
                App.Dispose();
            if (board != null)
            {
                board.Kill();
                board.WaitForExit();
            }
            Directory.SetCurrentDirectory(Path.GetTempPath());
            Directory.Delete(Folder, true);
        }
    }
}
