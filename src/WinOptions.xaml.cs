/*
 * Edits three user settings through data binding: the constructor copies them into plain
 * properties and lists the window types that can be chosen, and Save writes the properties back,
 * storing the two flags as "yes" or "no" text, then saves the settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace LiDaSt
{
    /// <summary>
    /// Edits the settings MainWindow reads at start; OK saves them to the user settings.
    /// </summary>
    public partial class WinOptions : BaseWindow
    {
        public WinOptions()
        {
            InitializeComponent();
            IsShowTraceWindow = Properties.Settings.Default.IsShowTraceWindow;
            IsDebugMode = Properties.Settings.Default.IsDebugMode;
            DefaultWindow = Properties.Settings.Default.DefaultWindow;
            // The windows that can be opened by their type name, as MainWindow does at start.
            WindowNames = new[] { string.Empty }.Concat(
                GetType().Assembly.GetTypes()
                    .Where(t => typeof(BaseWindow).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null
                                && t != typeof(MainWindow))
                    .Select(t => t.Name).OrderBy(n => n)).ToList();
            DataContext = this;
        }

        public bool IsShowTraceWindow { get; set; }
        public bool IsDebugMode { get; set; }
        public string DefaultWindow { get; set; }
        /// <summary>
        /// An empty first entry stands for no window, and Save writes a null choice as the same
        /// empty text.
        /// </summary>
        public List<string> WindowNames { get; private set; }

        protected override bool HasUnsavedChanges()
        {
            // Reports changes whatever was edited.
            return true;
        }

        protected override bool Save()
        {
            Properties.Settings.Default.ShowTraceWindow = IsShowTraceWindow ? "yes" : "no";
            Properties.Settings.Default.DebugMode = IsDebugMode ? "yes" : "no";
            Properties.Settings.Default.DefaultWindow = DefaultWindow ?? string.Empty;
            Properties.Settings.Default.Save();
            return true;
        }
    }
}
