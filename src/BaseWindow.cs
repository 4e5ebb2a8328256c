/*
 * Base window that restores and stores its position in application settings, attaches database
 * help texts to named controls, and hands data loading, change checks, saving and disposal to a
 * BaseViewModel. The window starts disabled. Its Loaded handler restores the position, fills in
 * help texts and calls LoadData(false) on the view model, and only then enables the window.
 * Closing writes the position under "WinPos_<type name>" and saves the settings, and Closed
 * disposes the view model. Derived windows set VM and flags such as HasHelpTexts in their
 * constructors, which run before Loaded fires.
 */
using LiDaSt.Data;
using MSUtil;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.Entity;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using WPFUtil;

namespace LiDaSt
{
    public class BaseWindow : MSWindow, System.ComponentModel.INotifyPropertyChanged
    {       
        /// <summary>
        /// The event handlers read this field directly, so LoadData is called only on a view model
        /// that was assigned or created through VM before Loaded.
        /// </summary>
        BaseViewModel _vm = null;

        public BaseWindow()
        {
            this.Loaded += new RoutedEventHandler(BaseWindow_Loaded);
            this.Closing += new System.ComponentModel.CancelEventHandler(BaseWindow_Closing);
            this.Closed += new EventHandler(BaseWindow_Closed);
            // The finally block in BaseWindow_Loaded enables the window again even when loading
            // fails.
            this.IsEnabled = false;  // this will be set to true upon Loaded event
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_vm != null) _vm.Dispose();
            }

            base.Dispose(disposing);
        }

        #region PropertyChanged/Validation Support
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string name)
        {
            VerifyPropertyName(name);
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(name));
            }
        }

        /// <summary>
        /// Calls to this method are dropped from release builds. It looks the name up among this
        /// object's properties through TypeDescriptor. An unknown name throws only when
        /// ThrowOnInvalidPropertyName is set; otherwise it is reported through Debug.Fail.
        /// </summary>
        [Conditional("DEBUG")]
        [DebuggerStepThrough]
        public void VerifyPropertyName(string propertyName)
        {
            if (System.ComponentModel.TypeDescriptor.GetProperties(this)[propertyName] == null)
            {
                string msg = "Invalid property name: " + propertyName;

                if (this.ThrowOnInvalidPropertyName)
                    throw new Exception(msg);
                else
                    Debug.Fail(msg);
            }
        }
        public bool ThrowOnInvalidPropertyName { get; set; }
#endregion

        void BaseWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // try restoring the window position
            try
            {
                string winPosName = GetWinPosSettingName();
                // The indexer throws SettingsPropertyNotFoundException when no setting of this
                // name is defined, so a window class without a WinPos entry keeps its default
                // placement.
                string exPosition = Properties.Settings.Default[winPosName] as string;
                if (!String.IsNullOrEmpty(exPosition))
                {
                    if(exPosition == "MAX")
                    {
                        this.WindowState = WindowState.Maximized;
                    }
                    else
                    {
                        // Expects the "left,top,width,height" text written on closing, e.g.
                        // "100,50,800,600". A negative value such as a left of -8 is clamped to 0,
                        // and a parse error falls into the general catch and is ignored.
                        Rect r = Rect.Parse(exPosition);
                        this.Left = Math.Max(0, r.Left);
                        this.Top = Math.Max(0, r.Top);
                        this.Width = Math.Max(0, r.Width);
                        this.Height = Math.Max(0, r.Height);
                    }
                }
            }
            catch (SettingsPropertyNotFoundException)
            {
            }
            catch (Exception)
            {
            }

            // read the data
            Mouse.OverrideCursor = Cursors.Wait;
            // A failure here is reported, but data loading still goes ahead.
            try
            {
                if (this.HasHelpTexts)
                {
                    InitHelpTexts();
                }
            }
            catch (Exception ex)
            {
                Utility.HandleException(ex, "Error initializing help texts");
            }

            try
            {
                if (_vm != null) _vm.LoadData(false);
            }
            catch (Exception ex)
            {
                // A failed load closes the window and then reports the error; the finally block
                // still clears the wait cursor and enables the window.
                Close();
                Utility.HandleException(ex, Resource.BaseWindow_Data_Read_Error);
            }
            finally
            {
                this.Cursor = null;
                Mouse.OverrideCursor = null;
                this.IsEnabled = true;
            }
        }

        void BaseWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // save last position
            try
            {
                // Each coordinate is cast to int, so a Left of 100.7 is stored as 100.
                string exPosition = "";
                if (this.WindowState == WindowState.Maximized)
                {
                    exPosition = "MAX";
                }
                else
                {
                    exPosition = string.Format("{0},{1},{2},{3}", 
                                                (int)this.Left, (int)this.Top, 
                                                (int)this.Width, (int)this.Height);
                }

                Properties.Settings.Default[GetWinPosSettingName()] = exPosition;
            }
            catch (SettingsPropertyNotFoundException)
            {
            }

            // This runs outside the try, so settings are saved even when the position key is
            // missing.
            Properties.Settings.Default.Save();
        }

        void BaseWindow_Closed(object sender, EventArgs e)
        {
            if (_vm != null)
            {
                _vm.Dispose();
            }
        }

        #region Overrides for MSWindowBase
        protected override bool HasUnsavedChanges()
        {
            return (_vm != null && _vm.HasUnsavedChanges());
        }

        /// <summary>
        /// Returns false when there is no view model to save.
        /// </summary>
        protected override bool Save()
        {
            bool success = false;
            if(_vm != null) success = _vm.Save();
            return success;
        }
        #endregion

        #region Get Window Position Support
        string GetWinPosSettingName()
        {
            // For example, WinDBSelect gets "WinPos_WinDBSelect", so all instances of one window
            // class share a single stored position.
            return string.Format("WinPos_{0}", this.GetType().Name);
        }
        #endregion

        #region MVVM Stuff
        protected virtual BaseViewModel VM
        {
            get {
                // Falls back to a plain BaseViewModel, whose LoadData only records the call;
                // derived windows replace it by assigning VM.
                if (_vm == null) _vm = new BaseViewModel();
                return _vm;
            }
            set { _vm = value; }
        }

        public bool RequiresDB { get; set; }
        #endregion

        #region Help Text Support
        public bool HasHelpTexts { get; set; }

        void InitHelpTexts(string windowName=null)
        {
            // Declared outside the try so the finally block can dispose it even when the query
            // fails.
            LiDaStContext ctx = null;
            try
            {
                // Anchors are built from the window's Name, or from its type name when Name is
                // empty.
                if(string.IsNullOrEmpty(windowName)) windowName = this.Name;
                if(string.IsNullOrEmpty(windowName)) windowName = this.GetType().Name;

                ctx = new LiDaStContext();

                var ht_query = from h in ctx.HelpText
                               where h.Anchor.StartsWith(windowName + ".")
                               select h;

                // The dictionary is keyed by the full anchor text; a duplicate anchor makes
                // ToDictionary throw, and the catch below reports it.
                Dictionary<string, HelpText> ht_dict = ht_query.ToDictionary(h => h.Anchor);

                bool new_data = false;
                var children = FindLogicalChildren<FrameworkElement>(this);
                foreach(var child in children)
                {
                    if (!string.IsNullOrEmpty(child.Name))
                    {
                        HelpText ht;
                        // For example, window "WinDBSelect" and child "lbDBs" give the anchor
                        // "WinDBSelect.lbDBs".
                        string anchor = string.Format("{0}.{1}", windowName, child.Name);
                        if (ht_dict.TryGetValue(anchor, out ht))
                        {
                            bool has_htext = false;
                            if (!string.IsNullOrEmpty(ht.ShortHelpText))
                            {
                                child.ToolTip = ht.ShortHelpText;
                                has_htext = true;
                            }

                            if(!string.IsNullOrEmpty(ht.LongHelpUrl))
                            {
                                // ht is declared inside the loop, so each handler captures the URL
                                // of its own row.
                                child.MouseUp += (sender, e) => Utility.StartProcess(ht.LongHelpUrl);
                                has_htext = true;
                            }

                            if (has_htext) child.Cursor = Cursors.Help;
                        }
                        else
                        {
                            // A named control with no row gets an empty one, so its anchor exists
                            // in the table to be filled in later; all new rows are written in one
                            // SaveChanges call.
                            ctx.HelpText.Add(new HelpText() { Anchor = anchor });
                            new_data = true;
                        }
                    }
                }

                if (new_data)
                {
                    int n = ctx.SaveChanges();
                    Console.WriteLine($"{n} new helptext anchors written.");
                }
            }
            catch(Exception ex)
            {
                Utility.HandleException(ex, $"Error reading help texts.");
            }
            finally
            {
                ctx?.Dispose();
            }
        }
        #endregion
    }
}
