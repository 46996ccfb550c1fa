// Stand-in for VSTO's task panes (Microsoft.Office.Tools): a pane only holds its control and the state the add-in sets.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Office.Core;

namespace Microsoft.Office.Tools
{
    public class CustomTaskPaneCollection : List<CustomTaskPane>
    {
        public CustomTaskPane Add(UserControl control, string title)
        {
            var pane = new CustomTaskPane(control, title);
            Add(pane);
            return pane;
        }
    }

    /// <summary>
    /// The host shows Control when Visible is true. Changing Visible raises VisibleChanged.
    /// </summary>
    public class CustomTaskPane : IDisposable
    {
        private bool visible;

        internal CustomTaskPane(UserControl control, string title)
        {
            Control = control;
            Title = title;
        }

        public event EventHandler VisibleChanged;

        public UserControl Control { get; }
        public string Title { get; }
        public int Width { get; set; }
        public MsoCTPDockPosition DockPosition { get; set; } = MsoCTPDockPosition.msoCTPDockPositionRight;
        public MsoCTPDockPositionRestrict DockPositionRestrict { get; set; }

        public bool Visible
        {
            get => visible;
            set
            {
                if (visible != value)
                {
                    visible = value;
                    VisibleChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public void Dispose()
        {
            Control.Dispose();
        }
    }
}
