/*
 * Exposes the grid's selection as a bindable dependency property. On every selection change it
 * copies base.SelectedItems into SelectedItemsProperty, so a view model can receive the selection
 * through a OneWayToSource binding.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections;

namespace LiDaSt
{
    public class DataGridX : DataGrid
    {
        #region "SelectedItemsProperty"

        public new IEnumerable SelectedItems
        {                               
            get { return (IEnumerable)GetValue(SelectedItemsProperty); }
            // Assignments from code are rejected. A OneWayToSource binding still works because it
            // reads the dependency property and never calls this setter.
            set { throw new Exception("This property is read-only. To bind to it you must use 'Mode=OneWayToSource'."); }
        }

        public static readonly DependencyProperty SelectedItemsProperty =
            DependencyProperty.Register("SelectedItems", typeof(IEnumerable),
            typeof(DataGridX), new PropertyMetadata(null) 
        );

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            SetValue(SelectedItemsProperty, base.SelectedItems);
        }

        #endregion "SelectedItems"
    }
}
