/*
 * Points the Windows mailto handler at either a direct browser command or this program, and can
 * put the earlier handler back. Install first calls CheckChrome, which finds the browser's launch
 * command and keeps it in _ChromePath. It then reads the current mailto command, saves it through
 * Backup, writes the new command and stores the chosen options. Reset writes the saved command
 * back into the mailto key. The Get and Save methods share one per-user config key that Backup
 * creates, and SplitVariables turns a mailto URL into query parameters for the compose page.
 */
using Microsoft.Win32;
using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Security.Permissions;

namespace ChromeMailer
{
    /// <summary>
    /// Holds the registry logic for installing and restoring the mailto handler, plus the stored
    /// options under HKCU\Software\Beltenix\ChromeMailer.
    /// </summary>
    class Base
    {
        /// <summary>
        /// Set by CheckChrome to either the registered open command, which may still hold quotes,
        /// switches and "%1", or a bare executable path from the file fallback. Install and the
        /// sendmail path trim it to the executable before use.
        /// </summary>
        public string _ChromePath { get; set; }
        /// <summary>
        /// Reason for the last failed Install: 1 when no browser was found and 2 when no mailto
        /// command could be read. The form picks its message from this value.
        /// </summary>
        public int _ErrorId { get; set; }

        /// <summary>
        /// Prints the usage text for the command-line verbs and then waits for a key, so the
        /// console window stays open until the user has read it.
        /// </summary>
        public void DefaultInfo()
        {
            Console.WriteLine("Beltenix ChromeMailer v.0.5 copyright (c) Jon Sample, 2008 http://mailtool.example/?e=chromemailer&lg=en ");
            Console.WriteLine("Usage:");
            Console.WriteLine("- Install as default mailer: ChromeMailer.exe install");
            Console.WriteLine("- Restore Previous mailer: ChromeMailer.exe reset");
            Console.ReadKey();
        }

        /// <summary>
        /// Turns a mailto URL into the query string the compose page takes. The address becomes
        /// "to=", and cc, body and subject markers become "&amp;"-joined parameters, with subject
        /// renamed "su"; only the case variants listed are matched. Example:
        /// "mailto:a?subject=Hi&amp;body=x" becomes "to=a&amp;su=Hi&amp;body=x". Null gives an
        /// empty string, and text not starting with "mailto:" comes back unchanged.
        /// </summary>
        public string SplitVariables(string v)
        {
            if (v != null)
            {
                if (v.StartsWith("mailto:"))
                {
                    v = v.Replace("mailto:", "to=");
                    v = v.Replace("?cc=", "&cc=");
                    v = v.Replace("?CC=", "&cc=");
                    v = v.Replace("?Cc=", "&cc=");
                    v = v.Replace("?cC=", "&cc=");

                    v = v.Replace("?body=", "&body=");
                    v = v.Replace("?Body=", "&body=");
                    v = v.Replace("?BODY=", "&body=");
                    v = v.Replace("?bODY=", "&body=");

                    v = v.Replace("&Body=", "&body=");
                    v = v.Replace("&BODY=", "&body=");
                    v = v.Replace("&bODY=", "&body=");

                    v = v.Replace("?subject=", "&su=");
                    v = v.Replace("?Subject=", "&su=");
                    v = v.Replace("?SUBJECT=", "&su=");
                    v = v.Replace("?sUBJECT=", "&su=");

                    v = v.Replace("&subject=", "&su=");
                    v = v.Replace("&Subject=", "&su=");
                    v = v.Replace("&SUBJECT=", "&su=");
                    v = v.Replace("&sUBJECT=", "&su=");
                }
            }
            else
            {
                v = "";
            }
            return v;
        }

        /// <summary>
        /// Returns true only when the stored UACDisabled value is exactly the string "true", the
        /// form SaveUACDisabled writes. A missing key or a missing value gives false.
        /// </summary>
        public bool GetUACDisabled()
        {
            string value =string.Empty;
            RegistryKey rConfig = Registry.CurrentUser.OpenSubKey("Software\\Beltenix\\ChromeMailer", true);
            if (rConfig != null)
            {
                value = (string)rConfig.GetValue("UACDisabled");
            }

            if (value != null)
            {
                if (value == "true")
                {
                    return true;
                }
            }
            return false;
        }
	
	public bool GetIsTab()
        {
            string value = string.Empty;
            RegistryKey rConfig = Registry.CurrentUser.OpenSubKey("Software\\Beltenix\\ChromeMailer", true);
            if (rConfig != null)
            {
                value = (string)rConfig.GetValue("NewTab");
            }

            if (value != null)
            {
                if (value == "true")
                {
                    return true;
                }
            }
            return false;
        }
	
	public void SaveIsTab(bool tab)
	{
	    RegistryKey rConfig = Registry.CurrentUser.OpenSubKey("Software\\Beltenix\\ChromeMailer", true);
	    // Backup creates the config key on a fresh profile, so it is opened again afterwards.
	    if (rConfig == null)
	    {
		Backup(string.Empty);
		rConfig = Registry.CurrentUser.OpenSubKey("Software\\Beltenix\\ChromeMailer", true);
	    }
	    // Booleans are stored lower-cased as "true" or "false", which is the exact form the Get
	    // methods compare against.
	    rConfig.SetValue("NewTab", tab.ToString().ToLower());
	}
		
        public void SaveUACDisabled(bool uac)
        {
            RegistryKey rConfig = Registry.CurrentUser.OpenSubKey("Software\\Beltenix\\ChromeMailer", true);
            if (rConfig == null)
            {
                Backup(string.Empty);
                rConfig = Registry.CurrentUser.OpenSubKey("Software\\Beltenix\\ChromeMailer", true);
            }
            rConfig.SetValue("UACDisabled", uac.ToString().ToLower());
        }

        /// <summary>
        /// Returns an empty string when the config key is missing, but null when the key exists and
        /// holds no AppsDomain value.
        /// </summary>
        public string GetGoogleAppsDomain()
        {
            string googleAps = string.Empty;
            RegistryKey rConfig = Registry.CurrentUser.OpenSubKey("Software\\Beltenix\\ChromeMailer", true);
            if (rConfig != null)
            {
                googleAps = (string)rConfig.GetValue("AppsDomain");
            }
            return googleAps;
        }

        /// <summary>
        /// An empty string is stored as is, which makes the compose link use the plain mail path
        /// without an "a/&lt;domain&gt;/" segment.
        /// </summary>
        public void SaveGoogleAppsDomain(string googleappsdomain)
        {
            RegistryKey rConfig = Registry.CurrentUser.OpenSubKey("Software\\Beltenix\\ChromeMailer", true);
            if (rConfig == null)
            {
                Backup(string.Empty);
                rConfig = Registry.CurrentUser.OpenSubKey("Software\\Beltenix\\ChromeMailer", true);
            }
            rConfig.SetValue("AppsDomain", googleappsdomain);
        }

        /// <summary>
        /// Creates HKCU\Software\Beltenix\ChromeMailer if needed and records the handler command
        /// that was active before install.
        /// </summary>
        public void Backup(string defaultmailer)
        {
            // Opens HKCU\Software writable and creates the two nested keys; CreateSubKey opens
            // them if they already exist. Version is written on every call, but OriginalMailer
            // only for a non-empty argument. That lets the Save methods' empty call create the key
            // without overwriting a saved handler.
            Microsoft.Win32.RegistryKey rSoft;
            rSoft = Registry.CurrentUser.OpenSubKey(@"Software", true);
            Microsoft.Win32.RegistryKey rBeltenix;
            rBeltenix = rSoft.CreateSubKey("Beltenix");
            Microsoft.Win32.RegistryKey rConfig;
            rConfig = rBeltenix.CreateSubKey("ChromeMailer");
            rConfig.SetValue("Version", "0.1");
            try
            {
                if (defaultmailer != string.Empty)
                {
                    rConfig.SetValue("OriginalMailer", defaultmailer);
                }
            }
            catch
            {
            }
            rConfig.Close();
            rBeltenix.Close();
            rSoft.Close();
        }

        /// <summary>
        /// Fallback used by CheckChrome, looking at the per-user install location under the local
        /// application-data folder. It returns the executable path only when both the folder and
        /// the file exist, and an empty string otherwise.
        /// </summary>
        public string GetChromePath()
        {
            if (Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData))
                && Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\Google\Chrome\Application")
                && File.Exists(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\Google\Chrome\Application\chrome.exe"))
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\Google\Chrome\Application\chrome.exe";
            }
            return string.Empty;
        }

        /// <summary>
        /// On OS major version 6 it reads the browser's open command from HKCR and then from
        /// HKLM\Software\Classes; otherwise it tries HKCU\Software\Classes and then HKLM. A command
        /// containing "chrome.exe" goes into _ChromePath. The file fallback runs only when no key
        /// was found or its default value was empty. Any exception gives false.
        /// </summary>
        public bool CheckChrome()
        {
            Microsoft.Win32.RegistryKey rChromeLocation=null;
            try
            {
		string installed_browsers_path;
                
                OperatingSystem os = Environment.OSVersion;

                if (os.Version.Major == 6)
                {
                    installed_browsers_path = @"ChromeHTML\shell\open\command";
                    rChromeLocation = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(installed_browsers_path);
                    if (rChromeLocation == null)
                    {
                        installed_browsers_path = @"Software\Classes\ChromeHTML\shell\open\command";
                        rChromeLocation = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(installed_browsers_path);
                    }

                }
                else{
		    installed_browsers_path = @"Software\Classes\ChromeHTML\shell\open\command";
                    rChromeLocation = Registry.CurrentUser.OpenSubKey(installed_browsers_path);
                    if (rChromeLocation == null)
                    {
                        installed_browsers_path = @"Software\Classes\ChromeHTML\shell\open\command";
                        rChromeLocation = Registry.LocalMachine.OpenSubKey(installed_browsers_path);
                    }
                }

                string chromeLocation = string.Empty;
                if (rChromeLocation != null)
                {
                    chromeLocation = (string)rChromeLocation.GetValue("", string.Empty);
                    // Example: a command like "\"C:\X\chrome.exe\" -- \"%1\"" matches at index 6,
                    // so the whole command, quotes and "%1" included, is kept for later trimming.
                    if (chromeLocation.ToLower().IndexOf("chrome.exe") > 0)
                    {
                        _ChromePath = chromeLocation;
                        return true;
                    }
                }
                
		if (chromeLocation == string.Empty)
                {
                    _ChromePath = GetChromePath();
                    if (_ChromePath != string.Empty)
                    {
                        return true;
                    }
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Runs only when CheckChrome succeeds, since the direct command built later reads
        /// _ChromePath. It reads the mailto open command from HKCR, falls back to
        /// HKLM\Software\Classes, and fails with _ErrorId 2 if neither gives a value. The old
        /// command is saved through Backup before the new one is written, and the options are
        /// stored only when the method returns true.
        /// </summary>
        public bool Install(string ApplicationPath, string googleapps, bool uac_disabled, bool newtab)
        {

            if (CheckChrome())
            {
                string oldMet = null;
                string versionLocation;

                Microsoft.Win32.RegistryKey rMail=null;
                OperatingSystem os = Environment.OSVersion;
                if (os.Version.Major == 6)
                {
                    versionLocation = @"mailto\shell\open\command";
		    string systemUser = Environment.UserDomainName + "\\" + Environment.UserName;
                    RegistrySecurity securityOptions = new RegistrySecurity();
                    securityOptions.AddAccessRule(new RegistryAccessRule(systemUser,RegistryRights.QueryValues|RegistryRights.SetValue|RegistryRights.EnumerateSubKeys|RegistryRights.Notify|RegistryRights.Delete|RegistryRights.ReadPermissions,InheritanceFlags.None,PropagationFlags.None,AccessControlType.Allow));
                    try
                    {
                        rMail = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(versionLocation, true);
                        rMail.SetAccessControl(securityOptions);
                        oldMet = (string)rMail.GetValue("");
                    }
                    catch
                    {
                    }
                    if (oldMet == null)
                    {
                        try
                        {
                            rMail = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Classes\" + versionLocation, true);
                            rMail.SetAccessControl(securityOptions);
                            oldMet = (string)rMail.GetValue("");
                        }
                        catch
                        {
                        }
                    }

                    if (oldMet == null)
                    {
                        _ErrorId = 2;
                        return false;
                    }
                    Backup(oldMet);
                    string command;
                    // With uac_disabled the mailto key launches the browser straight at the
                    // compose URL. Otherwise it launches this program with a sendmail verb, which
                    // builds the URL each time a link is clicked.
                    if (uac_disabled == true)
                    {
                        
                        string chromelocation = _ChromePath;
                        // Strips the quoted "%1" and quotes from the registered command, then cuts
                        // what follows chrome.exe, leaving a bare executable path.
                        if (chromelocation.IndexOf("%1") > 0)
                        {
                            chromelocation = chromelocation.Replace("\"%1\"", "").Replace("\"", "");
                        }
                        if (chromelocation.IndexOf("--") > 0)
                        {
                            chromelocation = chromelocation.Replace("--", "");
                        }
                        if (chromelocation.ToLower().IndexOf("chrome.exe") > 0)
                        {
                            // Example: "\"C:\X\chrome.exe\" -- \"%1\"" loses the quoted "%1" and
                            // the quotes, giving "C:\X\chrome.exe -- ". Then the "--" goes, and
                            // the cut after "chrome.exe" leaves "C:\X\chrome.exe".
                            chromelocation = chromelocation.Substring(0, chromelocation.ToLower().IndexOf("chrome.exe") + "chrome.exe".Length);
                        }
                        string domain = "https://mail.google.com/";
                        if (googleapps != string.Empty)
                        {
                            domain += "a/" + googleapps + "/";
                        }
			
			// The "--app=" switch opens the URL in a window without browser controls. A single
			// space instead passes it as a plain URL, which opens in a tab.
			string windowtype = " --app=";
			if (newtab == true){ windowtype = " ";}

                        command = "\"" + chromelocation + "\"" + windowtype + domain + @"mail/?extsrc=mailto&url=%1";
                    }
                    else
                    {
			if (newtab == true)
			{
			    command = ApplicationPath + " sendmailtab %1";
			}else{
                            command = ApplicationPath + " sendmail %1";
			}
                    }

                    if (rMail != null)
                    {
                        rMail.SetValue("", command);
                    }
                }
                else
                {
                    // On other OS versions the command always runs this program with a sendmail
                    // verb; uac_disabled is only stored.
                    versionLocation = @"mailto\shell\open\command";
		    string systemUser = Environment.UserDomainName + "\\" + Environment.UserName;
                    RegistrySecurity securityOptions = new RegistrySecurity();
                    securityOptions.AddAccessRule(new RegistryAccessRule(systemUser, RegistryRights.QueryValues | RegistryRights.SetValue | RegistryRights.EnumerateSubKeys | RegistryRights.Notify | RegistryRights.Delete | RegistryRights.ReadPermissions, InheritanceFlags.None, PropagationFlags.None, AccessControlType.Allow));
		    
             
		    versionLocation = @"mailto\shell\open\command";

		    rMail = Registry.ClassesRoot.OpenSubKey(versionLocation, true);
                    rMail.SetAccessControl(securityOptions);
                    
		    try
                    {
                        oldMet = (string)rMail.GetValue("");
                    }
                    catch
                    {
                    }
                    if (oldMet == null)
                    {
                        rMail = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Classes\" + versionLocation, true);
                        rMail.SetAccessControl(securityOptions);
                        try
                        {
                            oldMet = (string)rMail.GetValue("");
                        }
                        catch
                        {
                        }
                    }

                    if (oldMet == null)
                    {
                        _ErrorId = 2;
                        return false;
                    }
                    Backup(oldMet);
                    string command = ApplicationPath + " sendmail %1";
		    if (newtab == true)
		    {
			command = ApplicationPath + " sendmailtab %1";
		    }else{
                        command = ApplicationPath + " sendmail %1";
		    }
                    rMail.SetValue("", command);
                }

                //Save app settings
                SaveIsTab(newtab);
                SaveUACDisabled(uac_disabled);
                SaveGoogleAppsDomain(googleapps);
                return true;
            }
            else
            {
                _ErrorId = 1;
                return false;
            }
        }


        /// <summary>
        /// Does anything only when CheckChrome finds the browser. It reads OriginalMailer and
        /// writes it back as the HKCR mailto open command. A saved command containing "chrome" is
        /// swapped for a mail client path under Program Files, picked by OS major version, so the
        /// restored handler is not the browser itself.
        /// </summary>
        public void Reset()
        {
            if (CheckChrome())
            {
                Microsoft.Win32.RegistryKey rConfig = Registry.CurrentUser.OpenSubKey("Software\\Beltenix\\ChromeMailer", true);
                OperatingSystem os = Environment.OSVersion;
                string versionLocation = @"mailto\shell\open\command";
                if (os.Version.Major == 6)
                {
                    versionLocation = @"mailto\shell\open\command";
                }
                Microsoft.Win32.RegistryKey rMail = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(versionLocation, true);
                string oldMail = (string)rConfig?.GetValue("OriginalMailer");
                // Before any install there is no saved handler, so there is nothing to restore.
                if (oldMail == null)
                {
                    return;
                }
                if (oldMail.ToLower().IndexOf("chrome") > 0)
                {
                    if (os.Version.Major >= 6)
                    {
                        oldMail = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + @"\Windows Mail\WinMail.exe /mailurl:%1";
                    }
                    else
                    {
                        oldMail = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + @"\Outlook Express\msimn.exe /mailurl:%1";
                    }
                }
                rMail.SetValue("", oldMail);
            }
        }
    }
}
