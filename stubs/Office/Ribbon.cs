// Stand-in for VSTO's ribbon (Microsoft.Office.Tools.Ribbon): the controls hold what the add-in sets, and the host loads the ribbon and clicks its buttons.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using Microsoft.Office.Core;

namespace Microsoft.Office.Tools.Ribbon
{
    /// <summary>
    /// The factory hands out internal Button, CheckBox, Group and Tab objects that only store what
    /// the add-in assigns. Adding a tab to RibbonBase.Tabs, or a group or control to its
    /// container's list, records that container as the parent. Ribbon is then found by walking up
    /// to the tab, which alone holds the RibbonBase, so a component not yet added anywhere has a
    /// null Ribbon. The host drives everything through PerformLoad and PerformClick.
    /// </summary>
    public delegate void RibbonControlEventHandler(object sender, RibbonControlEventArgs e);

    public delegate void RibbonUIEventHandler(object sender, RibbonUIEventArgs e);

    public class RibbonControlEventArgs : EventArgs
    {
    }

    public class RibbonUIEventArgs : EventArgs
    {
    }

    public class RibbonPosition
    {
    }

    public abstract class OfficeRibbon
    {
    }

    public interface RibbonComponent
    {
        string Name { get; set; }
        object Tag { get; set; }
        RibbonComponent Parent { get; }
        OfficeRibbon Ribbon { get; }
        IRibbonUI RibbonUI { get; }

        void PerformDynamicLayout();
        void PerformLayout();
        void ResumeLayout();
        void ResumeLayout(bool performLayout);
        void SuspendLayout();
    }

    public interface RibbonControl : RibbonComponent
    {
        bool Enabled { get; set; }
        bool Visible { get; set; }
        string Id { get; }
    }

    public interface RibbonButton : RibbonControl
    {
        RibbonControlSize ControlSize { get; set; }
        string Description { get; set; }
        RibbonPosition Position { get; set; }
        Image Image { get; set; }
        string ImageName { get; set; }
        string KeyTip { get; set; }
        string Label { get; set; }
        string OfficeImageId { get; set; }
        string ScreenTip { get; set; }
        bool ShowImage { get; set; }
        bool ShowLabel { get; set; }
        string SuperTip { get; set; }

        event RibbonControlEventHandler Click;
    }

    public interface RibbonCheckBox : RibbonControl
    {
        string Label { get; set; }
    }

    public interface RibbonGroup : RibbonComponent
    {
        IList<RibbonControl> Items { get; }
        string Label { get; set; }
    }

    public interface RibbonTab : RibbonComponent
    {
        IList<RibbonGroup> Groups { get; }
        string Label { get; set; }
    }

    public class RibbonFactory
    {
        public RibbonButton CreateRibbonButton()
        {
            return new Button();
        }

        public RibbonCheckBox CreateRibbonCheckBox()
        {
            return new CheckBox();
        }

        public RibbonGroup CreateRibbonGroup()
        {
            return new Group();
        }

        public RibbonTab CreateRibbonTab()
        {
            return new Tab();
        }
    }

    /// <summary>
    /// The host calls PerformLoad when it shows the ribbon and PerformClick when the user clicks
    /// a button.
    /// </summary>
    public class RibbonBase : OfficeRibbon
    {
        public RibbonBase(RibbonFactory factory)
        {
            Factory = factory;
            Tabs = new Children<RibbonTab>(null, this);
        }

        public event RibbonUIEventHandler Load;

        public RibbonFactory Factory { get; }
        public IList<RibbonTab> Tabs { get; }
        public string Name { get; set; }
        public string RibbonType { get; set; }

        public void SuspendLayout()
        {
        }

        public void ResumeLayout(bool performLayout)
        {
        }

        /// <summary>
        /// This stub's Dispose releases nothing, unlike VSTO's RibbonBase, which disposes the
        /// ribbon's components.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }

        public void PerformLoad()
        {
            Load?.Invoke(this, new RibbonUIEventArgs());
        }

        /// <summary>
        /// Raises Click on the button with this Id (its Name) in the ribbon's groups.
        /// </summary>
        public void PerformClick(string id)
        {
            Tabs.SelectMany(t => t.Groups).SelectMany(g => g.Items).OfType<Button>().First(b => b.Id == id).PerformClick();
        }
    }

    /// <summary>
    /// Adding a component makes this collection's owner its parent. Layout calls do nothing, as
    /// nothing is drawn, and there is no Office ribbon UI.
    /// </summary>
    internal abstract class Component : RibbonComponent
    {
        private OfficeRibbon ribbon;

        public string Name { get; set; }
        public object Tag { get; set; }
        public RibbonComponent Parent { get; private set; }
        public OfficeRibbon Ribbon => ribbon ?? Parent?.Ribbon;
        /// <summary>
        /// In this stub RibbonUI is always null, whereas VSTO gives the ribbon's IRibbonUI once
        /// Office has loaded the ribbon.
        /// </summary>
        public IRibbonUI RibbonUI => null;

        public void PerformDynamicLayout()
        {
        }

        public void PerformLayout()
        {
        }

        public void ResumeLayout()
        {
        }

        public void ResumeLayout(bool performLayout)
        {
        }

        public void SuspendLayout()
        {
        }

        internal void Attach(RibbonComponent parent, OfficeRibbon ribbon)
        {
            Parent = parent;
            this.ribbon = ribbon;
        }
    }

    internal class Children<T> : Collection<T>
    {
        private readonly RibbonComponent parent;
        private readonly OfficeRibbon ribbon;

        internal Children(RibbonComponent parent, OfficeRibbon ribbon)
        {
            this.parent = parent;
            this.ribbon = ribbon;
        }

        protected override void InsertItem(int index, T item)
        {
            (item as Component)?.Attach(parent, ribbon);
            base.InsertItem(index, item);
        }
    }

    internal class Control : Component, RibbonControl
    {
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;
        public string Id => Name;
    }

    internal class Button : Control, RibbonButton
    {
        public event RibbonControlEventHandler Click;

        public RibbonControlSize ControlSize { get; set; }
        public string Description { get; set; }
        public RibbonPosition Position { get; set; }
        public Image Image { get; set; }
        public string ImageName { get; set; }
        public string KeyTip { get; set; }
        public string Label { get; set; }
        public string OfficeImageId { get; set; }
        public string ScreenTip { get; set; }
        public bool ShowImage { get; set; }
        public bool ShowLabel { get; set; } = true;
        public string SuperTip { get; set; }

        internal void PerformClick()
        {
            Click?.Invoke(this, new RibbonControlEventArgs());
        }
    }

    internal class CheckBox : Control, RibbonCheckBox
    {
        public string Label { get; set; }
    }

    internal class Group : Component, RibbonGroup
    {
        public Group()
        {
            Items = new Children<RibbonControl>(this, null);
        }

        public IList<RibbonControl> Items { get; }
        public string Label { get; set; }
    }

    internal class Tab : Component, RibbonTab
    {
        public Tab()
        {
            Groups = new Children<RibbonGroup>(this, null);
        }

        public IList<RibbonGroup> Groups { get; }
        public string Label { get; set; }
    }
}
