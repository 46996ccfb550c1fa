using Microsoft.Office.Tools.Ribbon;
using Word = Microsoft.Office.Interop.Word;

namespace TortaZa
{
    /// <summary>
    /// The part of the add-in that the host fills in: Word's application object and the task panes,
    /// then start-up, the ribbon and shut-down in the order the host runs them.
    /// </summary>
    public partial class ThisAddIn
    {
        internal Microsoft.Office.Tools.CustomTaskPaneCollection CustomTaskPanes;

        internal Word.Application Application;

        public ThisAddIn(Word.Application application, Microsoft.Office.Tools.CustomTaskPaneCollection customTaskPanes)
        {
            Application = application;
            CustomTaskPanes = customTaskPanes;
            Globals.ThisAddIn = this;
        }

        public event System.EventHandler Startup;

        public event System.EventHandler Shutdown;

        /// <summary>
        /// Runs the start-up, then creates the ribbon and raises its Load.
        /// </summary>
        public void OnStartup()
        {
            InternalStartup();
            Startup?.Invoke(this, System.EventArgs.Empty);
            Globals.Ribbons = new ThisRibbonCollection(new Quadalor_Menu());
            Globals.Ribbons.Quadalor_Menu.PerformLoad();
        }

        public void OnShutdown()
        {
            Shutdown?.Invoke(this, System.EventArgs.Empty);
        }
    }

    internal static class Globals
    {
        internal static ThisAddIn ThisAddIn { get; set; }

        internal static ApplicationFactory Factory { get; } = new ApplicationFactory();

        internal static ThisRibbonCollection Ribbons { get; set; }
    }

    internal sealed class ApplicationFactory
    {
        private readonly RibbonFactory ribbonFactory = new RibbonFactory();

        internal RibbonFactory GetRibbonFactory()
        {
            return ribbonFactory;
        }
    }

    internal sealed partial class ThisRibbonCollection
    {
        internal ThisRibbonCollection(Quadalor_Menu quadalor_Menu)
        {
            Quadalor_Menu = quadalor_Menu;
        }

        internal Quadalor_Menu Quadalor_Menu { get; }
    }
}
