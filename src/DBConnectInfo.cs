/*
 * Supplies database settings and credentials to LiDaStContext. The static constructor attaches a
 * handler to OnGetDBConfig that fills in the stored database name and the in-memory user name and
 * password. The handler then adds the server, database and timeout parsed from the matching
 * configured connection string. Credentials live in static fields and, when the user stays logged
 * in, encrypted in the application settings.
 */
using LiDaSt.Data;
using MSUtil;
using System.Collections.Generic;
using System.Configuration;
using System.Text.RegularExpressions;
using System.Windows;
using WPFUtil;

namespace LiDaSt
{
    public class DBConnectInfo : BaseViewModel
    {
        public class DBInfo
        {
            public string ConnectionName { get; set; }

            public string IP { get; set; }

            public string UserName { get; set; }

            public string Password { get; set; }
        }

        #region ctr / dtr.
        static string _userName = null;
        static string _password = null;
        static bool _hasUserLogin = false;

        /// <summary>
        /// A static constructor runs once, before the type is first used, so the handler is
        /// attached a single time and only after some DBConnectInfo member has been touched.
        /// </summary>
        static DBConnectInfo()
        {

            LiDaStContext.OnGetDBConfig += (object sender, LiDaStContext.DBConfigEventArgs e) =>
            {
                e.DatabaseName = GetDatabaseName();
                e.UserName = _userName;
                e.Password = _password;
                e.HasUserLogin = HasUserLogin;

                // GetDatabaseName may open the selection dialog; if it returns "", this lookup
                // finds no entry and the context is left to report the missing connection.
                var cfg = ConfigurationManager.ConnectionStrings[e.DatabaseName];
                // An unknown name returns with only the name and credentials filled in.
                if (cfg == null) return;
                var cs = cfg.ConnectionString;
                // After a successful parse, the parsed database is replaced by what
                // WinUserLogin.GetDBName returns for the current user name.
                if (ParseConnectionString(cs, ref e)) e.Database = WinUserLogin.GetDBName(_userName);
            };
        }
        #endregion

        #region Fields
        #endregion

        #region Properties
        static string DatabaseName
        {
            get
            {
                return Properties.Settings.Default.DatabaseName;
            }

            // Writing saves the settings at once, so the choice survives a restart.
            set
            {
                Properties.Settings.Default.DatabaseName = value;
                Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// Returns the stored name. If that is empty, the selection dialog is offered, and a
        /// cancelled or suppressed dialog gives "" instead of null.
        /// </summary>
        public static string GetDatabaseName(bool bSelectIfNecessary = true)
        {
            string dbName = DatabaseName;
            if (string.IsNullOrEmpty(dbName))
            {
                if (bSelectIfNecessary && SelectDatabase())
                    dbName = DatabaseName;
                else dbName = "";
            }
            return dbName;
        }

        /// <summary>
        /// 로그인 여부와 상관없이 유저이름과 패스워드가 설정되어 있다면 TRUE를 반환한다.
        /// </summary>
        public static bool IsLoggedIn { get { return (!HasUserLogin) || (!string.IsNullOrEmpty(_userName) && !string.IsNullOrEmpty(_password)); } }

        public static void Logoff()
        {
            SaveUserLogin(string.Empty, string.Empty, false);
        }

        public static bool HasUserLogin
        {
            get
            {
                return _hasUserLogin;
            }

            // Turning login on replaces the in-memory credentials with the decrypted stored ones;
            // turning it off keeps the current values.
            set
            {
                _hasUserLogin = value;
                if(_hasUserLogin)
                {
                    _userName = Utility.DecryptString(Properties.Settings.Default.DBLoginUserName);
                    _password = Utility.DecryptString(Properties.Settings.Default.DBLoginPassword);
                }
            }
        }
        #endregion

        #region Methods.
        public static bool UserLogin()
        {
            var dlg = new WinUserLogin();
            // Only an explicit true dialog result counts; closing the dialog gives false.
            return dlg.ShowDialog() == true;
        }

        /// <summary>
        /// 데이터베이스 이름을 선택한다.(리파지토리에 저장된것을 일반 유저가 선택할 필요는 없다.)
        /// </summary>
        public static bool SelectDatabase()
        {
            var dlg = new WinDBSelect();
            dlg.DatabaseName = DatabaseName;
            bool? r1 = dlg.ShowDialog();
            // A confirmed choice is saved and the user is logged off, so credentials are not
            // carried over to the new database.
            if (r1 == true)
            {
                DatabaseName = dlg.DatabaseName;
                Logoff();
                return true;
            }
            else return false;
        }

        /// <summary>
        /// App.config에 설정되어있는 DB정보를 가져온다.
        /// </summary>
        public static List<DBInfo> GetDBInfos()
        {
            var ret = new List<DBInfo>();
            var settings = ConfigurationManager.ConnectionStrings;
            foreach(ConnectionStringSettings setting in settings)
            {
                var info = new DBInfo() { 
                    ConnectionName = setting.Name
                };
                string connStr = setting.ConnectionString;
                // The case-sensitive pattern needs lowercase keys in this order. A string that
                // does not match still yields an entry with only the name set.
                var regex = new Regex(
                    @"server=(?<server>.*);user id=(?<user>.*);password=(?<password>.*);persistsecurityinfo"
                    );

                var matches = regex.Matches(connStr);
                if (matches.Count == 1)
                {
                    var match = matches[0];
                    var user = match.Groups["user"];
                    info.UserName = user.Value;
                    info.IP = match.Groups["server"].Value;
                    info.Password = match.Groups["password"].Value;
                }
                ret.Add(info);
            }
            return ret;
        }

        /// <summary>
        /// Always returns true. The credentials take effect in memory at once; they are stored
        /// encrypted only with stayLoggedIn, and otherwise any stored ones are cleared.
        /// </summary>
        public static bool SaveUserLogin(string userName, string password, bool stayLoggedIn)
        {
            _userName = userName;
            _password = password;
            if (stayLoggedIn)
            {
                Properties.Settings.Default.DBLoginUserName = Utility.EncryptString(_userName);
                Properties.Settings.Default.DBLoginPassword = Utility.EncryptString(_password);
            }
            else
            {
                Properties.Settings.Default.DBLoginUserName = string.Empty;
                Properties.Settings.Default.DBLoginPassword = string.Empty;
            }
            Properties.Settings.Default.Save();
            return true;
        }

        /// <summary>
        /// Matches an inner connection string enclosed in double quotes, with lowercase keys in
        /// fixed order. For ...database=herd;connectiontimeout=30" it sets Database to herd and
        /// Timeout to 30. A missing or non-numeric timeout leaves e.Timeout as it was, and no match
        /// leaves e untouched.
        /// </summary>
        public static bool ParseConnectionString(string connectionString, ref LiDaStContext.DBConfigEventArgs e)
        {
            bool ret = false;
            var regex = new Regex(
                @"""server=(?<server>.*);user id=(?<user>.*);password=(?<password>.*);persistsecurityinfo=(?<psi>.*);database=(?<database>[^;]*)(?:;connectiontimeout=(?<timeout>.*))?""");

            var matches = regex.Matches(connectionString);
            if (matches.Count == 1)
            {
                var match = matches[0];
                e.ServerAddress = match.Groups["server"].Value;
                e.Database = match.Groups["database"].Value;
                string strTimeOut = match.Groups["timeout"].Value;
                int timeout = 0;
                if(int.TryParse(strTimeOut, out timeout)) e.Timeout = timeout;
                ret = true;
            }
            return ret;
        }
        #endregion
    }
}
