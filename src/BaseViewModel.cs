/*
 * Wraps one lazily created LiDaStContext for a view model and lets windows ask it for unsaved
 * changes, save it or drop it. LoadData must run before Context is read. With reload set to true,
 * LoadData disposes the current context so the next Context read opens a fresh one. A context
 * handed in through the Context setter counts as belonging to its supplier, so Dispose leaves it
 * open.
 */
using LiDaSt.Data;
using System;
using System.Diagnostics;
using WPFUtil;

namespace LiDaSt
{
    public class BaseViewModel: ViewModel
    {
        private LiDaStContext _context = null;
        
        public BaseViewModel(LiDaStContext context = null)
        {
            _context = context;
        }

        /// <summary>
        /// Set to true by the Context setter; while true, Dispose does not dispose the context.
        /// </summary>
        bool _isContextInherited = false;
        protected LiDaStContext Context
        { 
            get
            {
                // Debug builds stop here if a derived class reads Context before LoadData has run.
                Debug.Assert(_calledLoadData);
                if (_context == null) _context = new LiDaStContext();
                return _context;
            }
            set
            {
                _context = value;
                _isContextInherited = true;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_context != null && !_isContextInherited) _context.Dispose();
            }

            base.Dispose(disposing);
        }

        bool _calledLoadData = false; // assert that Loaddata is eventually called
        public virtual void LoadData(bool reload)
        {
            _calledLoadData = true;

            if (reload) ResetContext();
        }

        public virtual bool HasUnsavedChanges()
        {
            // Returns false when no context exists yet, since nothing can have been changed.
            return (_context != null && _context.HasUnsavedChanges());
        }

        /// <summary>
        /// Returns false both when no context exists and when SaveChanges throws; the exception
        /// goes to HandleException instead of propagating.
        /// </summary>
        public bool Save()
        {
            bool success = false;

            if (_context != null)
            {
                try
                {
                    _context.SaveChanges();
                    success = true;
                }
                catch (Exception ex)
                {
                    LiDaStContext.HandleException(ex, Resource.BaseWindow_Data_Save_Error);
                }
            }

            return success;

        }

        protected void ResetContext()
        {
            if (_context != null)
            {
                _context.Dispose();
                _context = null;
            }
        }
    }
}
