/*
 * Starts the Windows Forms application, but first scans the running processes and, if another
 * process with the same name exists, shows a message and exits instead of opening MainApp.
 */
using System;
using System.Windows.Forms;

namespace Quad
{
    static class Program
    {
        /// <summary> The main entry point for the application. </summary>
        [STAThread]
        static void Main()
        {

            // Visual styles and the text-rendering default have to be set before any window,
            // including the message box below, is created.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            if( IsAppAlreadyRunning())
            {
                MessageBox.Show("Application Already Running");
                return; 
            }
            else
                Application.Run(new MainApp());
        }

        public static bool IsAppAlreadyRunning()
        {
            bool isAlreadyRunning = false;
            System.Diagnostics.Process currentProc = System.Diagnostics.Process.GetCurrentProcess();
            System.Diagnostics.Process[] allProc = System.Diagnostics.Process.GetProcesses();
            foreach (System.Diagnostics.Process tempProc in allProc)
            {
                // Is our process, but not the currently running (i.e. another instance of it).
                if ((currentProc.Id != tempProc.Id) && (currentProc.ProcessName == tempProc.ProcessName))
                {
                    isAlreadyRunning = true;
                }
            }

            return isAlreadyRunning;
        }
    }
}
