/*
 * Tests the mail handler program against a throwaway registry. Some tests call its classes
 * in-process; others start the built executable and compare what it writes to standard output. The
 * static constructor wipes the per-user registry folders and reseeds them once. Saved writes the
 * stored options, and Run flushes them before starting the program, so Saved must come before Run
 * in a test that depends on those options. Tests that change machine-wide keys reseed afterwards
 * so later tests see the seeded state.
 */
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace ChromeMailer.Tests
{
    /// <summary>
    /// Runs on the throwaway registry that test.runsettings names, emptied and seeded by
    /// stubs/seed-registry.sh before the first test. The jobs started as commands run the built
    /// program under Mono, on the same registry and display.
    /// </summary>
    public class ChromeMailerTests
    {
        /// <summary>
        /// Four directories above the test output folder; the stub scripts and the stub browser are
        /// found under it.
        /// </summary>
        static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));
        static readonly string Exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ChromeMailer.exe");
        const string ConfigKey = @"Software\Beltenix\ChromeMailer";
        const string MailtoKey = @"mailto\shell\open\command";

        /// <summary>
        /// Runs once, before the class is first used. An unset MONO_REGISTRY_PATH gives null, which
        /// Directory.Exists treats as absent, so it is skipped.
        /// </summary>
        static ChromeMailerTests()
        {
            foreach (string dir in new[] { Environment.GetEnvironmentVariable("HOME") + "/.mono/registry", Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH") })
            {
                if (Directory.Exists(dir)) Directory.Delete(dir, true);
            }
            Seed();
        }

        static void Seed()
        {
            // Waits for the script to finish, so no test reads the registry before it has been
            // seeded.
            Process.Start("bash", Path.Combine(Root, "stubs/seed-registry.sh")).WaitForExit();
        }

        static string Run(string input, params string[] args)
        {
            // Flushes the options key to its backing store, so the separate process reads the
            // values Saved just wrote; ?. skips this when the key does not exist.
            using (RegistryKey config = Registry.CurrentUser.OpenSubKey(ConfigKey)) config?.Flush();
            // Each argument is wrapped in double quotes, with inner quotes escaped by a backslash,
            // so Hi "there" reaches the program as a single argument.
            var start = new ProcessStartInfo("mono", Exe + " " + string.Join(" ", args.Select(a => "\"" + a.Replace("\"", "\\\"") + "\"")))
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            using (Process p = Process.Start(start))
            {
                p.StandardInput.Write(input);
                // Closing standard input lets the program see end of input instead of waiting for
                // more.
                p.StandardInput.Close();
                // Output is read to the end before WaitForExit, so a full pipe cannot block the
                // child while the test waits for it to exit.
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return output;
            }
        }

        static void Saved(string appsDomain, bool uacDisabled, bool newTab)
        {
            // Passing false means a missing key is not an error, so each call starts from no
            // stored options.
            Registry.CurrentUser.DeleteSubKeyTree(ConfigKey, false);
            var b = new Base();
            b.SaveGoogleAppsDomain(appsDomain);
            b.SaveUACDisabled(uacDisabled);
            b.SaveIsTab(newTab);
        }

        [Fact]
        public void SplitVariables_MapsTheListedCasingsOfMailtoFields()
        {
            var b = new Base();
            foreach (string cc in new[] { "cc", "CC", "Cc", "cC" })
            {
                Assert.Equal("to=a@b.example&cc=c", b.SplitVariables("mailto:a@b.example?" + cc + "=c"));
            }
            foreach (string body in new[] { "body", "Body", "BODY", "bODY" })
            {
                Assert.Equal("to=a@b.example&body=x", b.SplitVariables("mailto:a@b.example?" + body + "=x"));
                Assert.Equal("to=a@b.example&cc=c&body=x", b.SplitVariables("mailto:a@b.example?cc=c&" + body + "=x"));
            }
            foreach (string subject in new[] { "subject", "Subject", "SUBJECT", "sUBJECT" })
            {
                Assert.Equal("to=a@b.example&su=y", b.SplitVariables("mailto:a@b.example?" + subject + "=y"));
                Assert.Equal("to=a@b.example&cc=c&su=y", b.SplitVariables("mailto:a@b.example?cc=c&" + subject + "=y"));
            }
            // Only the listed casings are mapped; bOdY stays as it is and the ? is kept. An
            // upper-case MAILTO: prefix leaves the whole string unchanged.
            Assert.Equal("to=a@b.example?bOdY=x", b.SplitVariables("mailto:a@b.example?bOdY=x"));
            Assert.Equal("MAILTO:a@b.example?Subject=y", b.SplitVariables("MAILTO:a@b.example?Subject=y"));
            Assert.Equal("", b.SplitVariables(null));
        }

        [Fact]
        public void Window_ShowsTheStoredOptions()
        {
            Saved("corp.example", true, true);
            // The form is expected to load the stored options when it is constructed; Find
            // searches nested controls by name.
            using (var form = new ChromeMailerForm())
            {
                Assert.Equal("corp.example", form.Controls.Find("googleapps", true).Cast<TextBox>().Single().Text);
                Assert.True(form.Controls.Find("uac_disabled", true).Cast<CheckBox>().Single().Checked);
                Assert.True(form.Controls.Find("cbTab", true).Cast<CheckBox>().Single().Checked);
            }
        }

        [Fact]
        public void SiteLink_OpensTheDefaultBrowserFromTheHtmlfileCommand()
        {
            // A private static method, so it is reached by reflection; the expected path comes
            // from the seeded htmlfile command.
            MethodInfo browserPath = typeof(ChromeMailerForm).GetMethod("GetDefaultBrowserPath", BindingFlags.NonPublic | BindingFlags.Static);
            Assert.Equal(Path.Combine(Root, "stubs/chrome.exe"), browserPath.Invoke(null, null));
        }

        [Fact]
        public void SendMail_OpensAComposeWindowForTheLink()
        {
            Saved(string.Empty, false, false);
            string output = Run("", "sendmail", "mailto:a@b.example?CC=c@d.example&subject=Hi \"there\"");
            // CC becomes cc, subject becomes su, and the quotes come out as %22; without tab mode
            // the URL carries an --app= prefix.
            Assert.Equal("--app=https://mail.google.com/mail?view=cm&tf=0&fs=1&to=a@b.example&cc=c@d.example&su=Hi %22there%22\n", output);
        }

        [Fact]
        public void SendMailTab_OpensTheAppsDomainInATab()
        {
            Saved("corp.example", false, true);
            string output = Run("", "sendmailtab", "mailto:a@b.example?subject=Hi");
            // In tab mode there is no --app= prefix, and the stored domain adds /a/corp.example to
            // the path.
            Assert.Equal("https://mail.google.com/a/corp.example/mail?view=cm&tf=0&fs=1&to=a@b.example&su=Hi\n", output);
        }

        [Fact]
        public void SendMail_WithoutALink_PrintsTheErrorAndStartsNoBrowser()
        {
            // With no link argument, the program prints the index error instead of opening a mail
            // URL.
            string output = Run("", "sendmail");
            Assert.StartsWith("Index was outside the bounds of the array.", output);
            Assert.DoesNotContain("mail.google.com", output);
        }

        [Fact]
        public void Reset_WritesTheEarlierHandlerBack_OrWindowsMailForAChromeOne_OrNothingWithoutOne()
        {
            var b = new Base();
            Registry.CurrentUser.DeleteSubKeyTree(ConfigKey, false);
            // With no stored backup, Reset leaves the current mailto command unchanged.
            object before = Registry.ClassesRoot.OpenSubKey(MailtoKey).GetValue("");
            b.Reset();
            Assert.Equal(before, Registry.ClassesRoot.OpenSubKey(MailtoKey).GetValue(""));

            b.Backup("old.exe /mailurl:%1");
            b.Reset();
            Assert.Equal("old.exe /mailurl:%1", Registry.ClassesRoot.OpenSubKey(MailtoKey).GetValue(""));

            // A backup that points at Chrome is not restored; Windows Mail under Program Files is
            // written instead.
            b.Backup(@"C:\Apps\chrome.exe --app=x %1");
            b.Reset();
            Assert.Equal(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + @"\Windows Mail\WinMail.exe /mailurl:%1", Registry.ClassesRoot.OpenSubKey(MailtoKey).GetValue(""));
        }

        [Fact]
        public void Install_WithoutChrome_FailsWithError1()
        {
            // Without the ChromeHTML class, Install cannot find Chrome. The finally block reseeds
            // so later tests get the key back.
            Registry.LocalMachine.DeleteSubKeyTree(@"Software\Classes\ChromeHTML");
            try
            {
                var b = new Base();
                Assert.False(b.Install(Exe, string.Empty, false, false));
                Assert.Equal(1, b._ErrorId);
            }
            finally
            {
                Seed();
            }
        }

        [Fact]
        public void UnknownWord_PrintsTheUsage()
        {
            // A word the program does not know, here help, falls through to the usage text.
            string output = Run("x", "help");
            Assert.Contains("Usage:", output);
            Assert.Contains("- Install as default mailer: ChromeMailer.exe install", output);
            Assert.Contains("- Restore Previous mailer: ChromeMailer.exe reset", output);
        }
    }
}
