/*
 * Starts in one of two modes. With no arguments it runs the settings window; otherwise the first
 * argument picks a verb. "install" and "reset" change the mailto handler through Base, with
 * install using empty and false options. "sendmail" and "sendmailtab" are the commands the
 * registered handler runs with the clicked URL. Any other verb opens a console showing the usage
 * text.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace ChromeMailer
{
    static class Program
    {
        /// <summary>
        /// Used only for an unknown verb, to give DefaultInfo a console to write to and read a key
        /// from.
        /// </summary>
        [DllImport("kernel32.dll")]
        static extern bool AllocConsole();

        [STAThread]
        static void Main(string[] args)
        {
            try
            {  
                 
                if (args.Length == 0)
                {
                    Application.EnableVisualStyles();
                    Application.SetCompatibleTextRenderingDefault(false);
                    Application.Run(new ChromeMailerForm());
                }
                else
                {
                    switch (args[0])
                    {
                        case "install":
                            Base b = new Base();
                            b.Install(Application.ExecutablePath,string.Empty,false,false);
                            break;
                        case "sendmail":
                            // The handler supplies the URL as the second argument; without one,
                            // args[1] throws and the catch below prints the message.
                            SendMail(args[1]);
                            break;
			case "sendmailtab":
                            SendMailTab(args[1]);
                            break;
                        case "reset":
                            Base b2 = new Base();
                            b2.Reset();
                            break;
                        default:
                            AllocConsole();
                            Base b3 = new Base();
                            b3.DefaultInfo();
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message + "\r\n" + e.Source);
            }
        }

        private static void Chrome_Exited(object sender, EventArgs e)
        {
            Application.ExitThread();
            Application.Exit();
        }

        private static void SendMail(string v)
        {
	    SendMail(v,false);
        }
	
	private static void SendMailTab(string v)
        {
            SendMail(v,true);
        }
	
	/// <summary>
	/// Rebuilds the bare executable path from CheckChrome's result and starts it with the compose
	/// page URL. Example: "mailto:a?subject=Hi" with no stored domain gives the query
	/// "view=cm&amp;tf=0&amp;fs=1&amp;to=a&amp;su=Hi", wrapped in quotes after " --app=" or a plain
	/// space. Quotes in the mail text become %22 so they cannot end the quoted argument.
	/// </summary>
	private static void SendMail(string v, bool newTab)
	{
            Base b = new Base();
            b.CheckChrome();
            string chromelocation = b._ChromePath;
            if (chromelocation.IndexOf("%1") > 0)
            {
                chromelocation = chromelocation.Replace("\"%1\"", "").Replace("\"", "");
            }
            if (chromelocation.IndexOf("--") > 0)
            {
                chromelocation = chromelocation.Replace("--", "");
            }
            // Switches and an unquoted "%1" after the path are cut, leaving the executable alone.
            if (chromelocation.ToLower().IndexOf("chrome.exe") > 0)
            {
                chromelocation = chromelocation.Substring(0, chromelocation.ToLower().IndexOf("chrome.exe") + "chrome.exe".Length);
            }
 
            string domain = "https://mail.google.com/";
            string googleapps = b.GetGoogleAppsDomain();
            if (googleapps != string.Empty)
            {
                domain +="a/"+ googleapps +"/";
            }
		
	    string windowtype = " --app=";
	    if(newTab == true){ windowtype = " ";}

            string arguments = windowtype + "\"" + domain + "mail?view=cm&tf=0&fs=1&" + b.SplitVariables(v).Replace("\"", "%22") + "\"";

            	Process p = new Process();
            	p.StartInfo.UseShellExecute = false;
            	p.StartInfo.CreateNoWindow = true;
            	// Dropping the "\chrome.exe" tail gives the executable's folder; for example,
            	// "C:\X\chrome.exe" gives "C:\X".
            	p.StartInfo.WorkingDirectory = chromelocation.Replace(@"\chrome.exe", "");
            	p.StartInfo.FileName = chromelocation;
            	p.StartInfo.Arguments = arguments;
            	// EnableRaisingEvents is needed for Exited to fire. If the process has already
            	// exited by the check below, the application is ended straight away.
            	p.EnableRaisingEvents = true;
            	p.Exited += new EventHandler(Chrome_Exited);
            	p.Start();

            	if (p.HasExited)
            	{
                	Application.ExitThread();
                	Application.Exit();
            	}
	}
    }
}
