// Stand-in for the WPFUtil library (not served by any registry): only the members LiDaSt calls.
using System;
using System.Collections.Generic;
using System.Windows;

namespace WPFUtil
{
    public class MSWindow : Window, IDisposable
    {
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        protected virtual bool HasUnsavedChanges()
        {
            return false;
        }

        protected virtual bool Save()
        {
            return true;
        }

        /// <summary>
        /// Saves when there are unsaved changes, then closes the dialog with DialogResult true.
        /// A failed save keeps the window open.
        /// </summary>
        protected void OK_Click(object sender, RoutedEventArgs e)
        {
            if (HasUnsavedChanges() && !Save())
                return;
            DialogResult = true;
        }

        protected void Save_Click(object sender, RoutedEventArgs e)
        {
            Save();
        }

        /// <summary>
        /// All logical descendants of <paramref name="parent"/> of type T.
        /// </summary>
        public static IEnumerable<T> FindLogicalChildren<T>(DependencyObject parent) where T : DependencyObject
        {
            foreach (object child in LogicalTreeHelper.GetChildren(parent))
            {
                var d = child as DependencyObject;
                if (d == null) continue;
                if (d is T) yield return (T)d;
                foreach (T t in FindLogicalChildren<T>(d))
                    yield return t;
            }
        }
    }
}
