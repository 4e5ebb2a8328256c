using LiDaSt.Data;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace LiDaSt
{
    /// <summary>
    /// Interaction logic for WinUserLogin.xaml
    /// </summary>
    public partial class WinUserLogin : BaseWindow
    {
        public WinUserLogin()
        {
            // Only valid when the database uses per-user logins.
            Debug.Assert(DBConnectInfo.HasUserLogin);
            InitializeComponent();
            this.DataContext = this;
        }

        public string UserName { get; set; }
        public bool IsStayLoggedIn { get; set; }

        /// <summary>
        /// Each user has a database named after them, e.g. "herd1" maps to "herd1_db".
        /// </summary>
        public static string GetDBName(string userName)
        {
            return userName + "_db";
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                Button ok_button = sender as Button;
                // Moving focus off the name TextBox pushes its binding (updated on LostFocus by
                // default) into UserName before it is read.
                if (ok_button != null) ok_button.Focus();
                // Opening the connection checks the credentials. A failure throws, so the login is
                // neither saved nor accepted; the context is disposed either way.
                using (LiDaStContext ctx = new LiDaStContext(null, UserName, this.PasswordBox.Password, GetDBName(UserName)))
                    ctx.Database.Connection.Open();

                // if  we reach this point
                DBConnectInfo.SaveUserLogin(UserName, PasswordBox.Password, IsStayLoggedIn);
                base.OK_Click(sender, e);
            }
            catch (Exception ex)
            {
                // Details go to the trace only. The user sees a generic message and the window
                // stays open for another try.
                Trace.WriteLine(string.Format("Login error: {0}", ex.Message));
                MSUtil.Utility.ShowError("Login not successful. Please try again.");
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }
    }
}
