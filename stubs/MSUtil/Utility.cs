// Stand-in for the MSUtil library (not served by any registry): only the members LiDaSt calls.
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows;

namespace MSUtil
{
    public static class Utility
    {
        public static void ShowError(string message)
        {
            MessageBox.Show(message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        public static void ShowInfo(string message)
        {
            MessageBox.Show(message, "Information", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        /// <summary>
        /// Writes the message and the exception to Trace, then shows the message to the user.
        /// </summary>
        public static void HandleException(Exception exc, string message)
        {
            Trace.WriteLine(string.Format("{0}\n{1}", message, exc));
            ShowError(string.Format("{0}\n{1}", message, exc.Message));
        }

        /// <summary>
        /// Opens a file or URL through the shell.
        /// </summary>
        public static void StartProcess(string fileName)
        {
            Process.Start(new ProcessStartInfo(fileName) { UseShellExecute = true });
        }

        /// <summary>
        /// "yes" (any case) is true, everything else false.
        /// </summary>
        public static bool String2Bool(string value)
        {
            return string.Equals(value?.Trim(), "yes", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Protects a string for the current user; an empty string stays empty.
        /// </summary>
        public static string EncryptString(string plain)
        {
            if (string.IsNullOrEmpty(plain)) return string.Empty;
            byte[] data = ProtectedData.Protect(Encoding.UTF8.GetBytes(plain), null, DataProtectionScope.CurrentUser);
            return Convert.ToBase64String(data);
        }

        /// <summary>
        /// Reverses <see cref="EncryptString"/>; an empty string stays empty.
        /// </summary>
        public static string DecryptString(string encrypted)
        {
            if (string.IsNullOrEmpty(encrypted)) return string.Empty;
            byte[] data = ProtectedData.Unprotect(Convert.FromBase64String(encrypted), null, DataProtectionScope.CurrentUser);
            return Encoding.UTF8.GetString(data);
        }

        /// <summary>
        /// Makes sure the user settings file can be read; a damaged one is removed so that the
        /// defaults apply.
        /// </summary>
        public static void CheckUserConfigs()
        {
            try
            {
                ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);
            }
            catch (ConfigurationErrorsException exc)
            {
                string fileName = exc.Filename ?? (exc.InnerException as ConfigurationErrorsException)?.Filename;
                Trace.WriteLine(string.Format("Damaged user settings removed: {0}", fileName));
                if (!string.IsNullOrEmpty(fileName) && File.Exists(fileName))
                    File.Delete(fileName);
            }
        }

        /// <summary>
        /// The first <paramref name="length"/> characters, or the whole string when shorter.
        /// </summary>
        public static string Left(this string s, int length)
        {
            return s.Length <= length ? s : s.Substring(0, length);
        }
    }

    public static class Logger
    {
        public enum Severity
        {
            WARNING,
            ERROR
        }
    }

    /// <summary>
    /// Times the section since it was made and writes name and time to Trace on <see cref="Out"/>.
    /// </summary>
    public class PerformanceTester
    {
        private readonly string _name;
        private readonly Stopwatch _watch = Stopwatch.StartNew();

        public PerformanceTester(string name)
        {
            _name = name;
        }

        public void Out()
        {
            Trace.WriteLine(string.Format("{0}: {1} ms", _name, _watch.ElapsedMilliseconds));
        }
    }
}
