/*
 * Holds process-wide static state for a scan: the active report text, the directories to scan and
 * skip, and mail settings. It also has properties that build fresh default directory lists each
 * time they are read.
 */
using System;
using System.Collections;
using System.IO;

namespace CYVETO.Diagnostics.Client
{
	public class Context
	{
		public static string activeReport = "";
        public static System.Collections.ArrayList directories = new System.Collections.ArrayList();
        public static System.Collections.ArrayList skipdirectories = new System.Collections.ArrayList();
        public static System.Collections.ArrayList DefaultDirectories
        {
            get
            {
                System.Collections.ArrayList arr = new System.Collections.ArrayList();
                arr.Add(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles));
                // Uri.LocalPath collapses the \..\ step, so a system folder of C:\Windows\System32
                // yields C:\Windows\Microsoft.NET.
                arr.Add(new Uri(Environment.GetFolderPath(Environment.SpecialFolder.System) + @"\..\Microsoft.NET").LocalPath);
                arr.Add(Environment.GetFolderPath(Environment.SpecialFolder.System));
                return arr;
            }
        }
        public static System.Collections.ArrayList DefaultSkipDirectories
        {
            get
            {
                // This local list shadows the static skipdirectories field, so reading this
                // property never changes Context.skipdirectories.
                System.Collections.ArrayList skipdirectories = new System.Collections.ArrayList();

                skipdirectories.Add(Path.Combine(Environment.GetEnvironmentVariable("windir"), @"Temp"));
                skipdirectories.Add(Path.Combine(Environment.GetEnvironmentVariable("windir"), @"Microsoft.NET\Framework\v2.0.50727\Temporary ASP.NET Files"));
                skipdirectories.Add(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + @"\Microsoft Visual Studio 8\SDK");

                // Combining windir with an empty string yields windir itself. Every direct
                // subfolder whose full path contains a dollar sign is added to the skip list.
                string[] dirs = System.IO.Directory.GetDirectories(Path.Combine(Environment.GetEnvironmentVariable("windir"), @""));
                foreach (string dir in dirs)
                {
                    if (dir.IndexOf("$") > -1)
                    {
                        skipdirectories.Add(dir.Trim());
                    }
                }

                return skipdirectories;
            }
        }
		public static string emailTo = "DiagnosticsReports@vendor.example";
		public static string emailFrom = "";
		public static string emailCC = "";
		public static string emailBCC = "";
		public static string emailSubject = "CYVETO Diagnostics Report";
	}
}
