/*
 * Lets a Windows Forms user control stand in as an Office ribbon button wherever RibbonButton,
 * RibbonControl or RibbonComponent is expected. Enabled, Visible, Tag, Name and the layout calls
 * forward to the members the control inherits. Every other ribbon member, including Id and the
 * Click event, throws NotSupportedException. The components container is created in
 * InitializeComponent and released in Dispose.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Office.Core;
using Microsoft.Office.Tools.Ribbon;

namespace IxtaTor.Components.Form.Ribbons
{
    public class QuadalorRibbonButton : System.Windows.Forms.UserControl, Microsoft.Office.Tools.Ribbon.RibbonButton, RibbonControl, RibbonComponent
    {
        /// <summary>
        /// Created by InitializeComponent and disposed in Dispose; it stays null until the
        /// constructor has run.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        public QuadalorRibbonButton()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only when disposing is true, that is, on an explicit
            // Dispose rather than during finalization.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

        /// <summary>
        /// Each of these ribbon properties throws NotSupportedException on both get and set, and
        /// none keeps a value.
        /// </summary>
        public RibbonControlSize ControlSize { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public string Description { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public RibbonPosition Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public Image Image { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public string ImageName { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public string KeyTip { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public string Label { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public string OfficeImageId { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public string ScreenTip { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public bool ShowImage { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public bool ShowLabel { get => throw new NotSupportedException();
            set => throw new NotSupportedException();
        }

        public string SuperTip { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }

        /// <summary>
        /// Because this event is implemented explicitly, it is reachable only through a
        /// RibbonButton reference, and both subscribing and unsubscribing throw.
        /// </summary>
        event RibbonControlEventHandler RibbonButton.Click
        {
            add
            {
                throw new NotSupportedException();
            }

            remove
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Ribbon Enabled and Visible read and write the control's own properties, so a change made
        /// through either interface shows up on the control.
        /// </summary>
        bool RibbonControl.Enabled { get => Enabled; set => Enabled = value; }
        bool RibbonControl.Visible { get => Visible; set => Visible = value; }

        public string Id => throw new NotSupportedException();

        /// <summary>
        /// Tag and Name likewise share storage with the inherited Control properties of the same
        /// name.
        /// </summary>
        object RibbonComponent.Tag { get => Tag; set => Tag = value; }
        string RibbonComponent.Name { get => Name; set => Name = value; }

        public void PerformDynamicLayout()
        {
            throw new NotSupportedException();
        }

        RibbonComponent RibbonComponent.Parent => throw new NotSupportedException();
        public OfficeRibbon Ribbon => throw new NotSupportedException();

        public IRibbonUI RibbonUI => throw new NotSupportedException();

        /// <summary>
        /// Each explicit layout method passes straight to the inherited Control method, so
        /// SuspendLayout and ResumeLayout made through the ribbon interface must still be paired as
        /// for any control.
        /// </summary>
        void RibbonComponent.ResumeLayout(bool performLayout)
        {
            ResumeLayout(performLayout);
        }

        void RibbonComponent.PerformLayout()
        {
            PerformLayout();
        }

        void RibbonComponent.ResumeLayout()
        {
            ResumeLayout();
        }

        void RibbonComponent.SuspendLayout()
        {
            SuspendLayout();
        }
    }
}
