/*
 * Shows the install window. The constructor fills the domain box and both check boxes from the
 * values Base stored. Install passes them, with this executable's path, to Base.Install and picks
 * its message from _ErrorId, while Restore calls Base.Reset. Links open through the browser
 * registered for HTML files.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;

namespace ChromeMailer
{
    public partial class ChromeMailerForm : Form
    {
        public ChromeMailerForm()
        {
            InitializeComponent();
            // Each setting is read in its own try, so a failing read leaves only that one control
            // at its designer default.
            try
            {
                googleapps.Text = new Base().GetGoogleAppsDomain();
            }
            catch
            {
            }
            try
            {
                uac_disabled.Checked = new Base().GetUACDisabled();
            }
            catch
            {
            }
	    try
            {
                cbTab.Checked = new Base().GetIsTab();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Takes the text between the first pair of double quotes in the htmlfile open command, so
        /// it needs a quoted executable path. An unquoted command or a missing key throws, which
        /// each caller catches and shows as a message.
        /// </summary>
        private static string GetDefaultBrowserPath()
        {
            string urlAssociation = @"htmlfile\shell\open\command";
            Microsoft.Win32.RegistryKey browserkey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(urlAssociation, false);
            string browser = ((string)browserkey.GetValue(null, null)).Split('"')[1];
            browserkey.Close();
            return browser;
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                Process.Start(GetDefaultBrowserPath(), @"http://www.mailtool.example/?e=chromemailer_installed&lg=en");
            }
            catch(Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void Install_Click(object sender, EventArgs e)
        {
            Base b = new Base();
            bool installed = b.Install(Application.ExecutablePath, googleapps.Text,uac_disabled.Checked,cbTab.Checked);
            // Any failure code other than 2 is reported as a missing browser.
            if (!installed)
            {
                if (b._ErrorId == 2)
                {
                    DialogResult howto = MessageBox.Show(
                        "Can't find mailto: key in registry: HKEY_CLASSES_ROOT\\mailto\\shell\\open\\command. You need to recreate it! Would you like to see Help on this issue?", 
                        "Installation failed",
                        MessageBoxButtons.YesNo);

                    if (howto == DialogResult.Yes)
                    {
                        try
                        {
                            Process.Start(GetDefaultBrowserPath(), @"http://blog.mailtool.example/archives/2008/10/08/repair-broken-mailto-handler-in-windows/");
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                        }
                    }
                }
                else
                {
                    MessageBox.Show("You don't have Google Chrome installed!", "Installation failed");
                }
            }
            else
            {
                MessageBox.Show("Install Successful! From now on Google Chrome will open up with your Google Mail account when you click mailto: links.", "Install successful");
            }
        }

        private void Restore_Click(object sender, EventArgs e)
        {
            Base b = new Base();
            b.Reset();
            MessageBox.Show("Successfuly restored your previous program-association for mailto: links.", "Reset successful");
        }
    }
}
