/*
 * Keeps one DocumentAssembly per Word document, found by the document's FullName, and marks the
 * active one through IsActive. Word's new, open and window-activate events register or reactivate
 * an assembly, closing a document saves its mistakes and drops its assembly, and shutdown saves
 * every remaining one. Documents already open at startup are registered too.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using IxtaTor.Models.Interface;
using Quadalor_Common.Definitions;
using Quadalor_Common.Logger;
using Serilog;
using TortaZa.Model.HostApplications;
using Word = Microsoft.Office.Interop.Word;

namespace TortaZa
{
    /// <summary>
    /// The add-in: one DocumentAssembly per open Word document, kept in step with Word's document
    /// and window events.
    /// </summary>
    public partial class ThisAddIn : IAssemblyAccess<DocumentAssembly>
    {
        /// <summary>
        /// Shared by every handler below and returned as-is by both collection getters.
        /// </summary>
        private readonly DocumentCollection documents = new DocumentCollection(AddinHost.Word);

        private void ThisAddIn_Startup(object sender, EventArgs e)
        {
            // Logging starts before the ribbon's Load runs IxtaTor's Initialize, in AppPath\logs.
            Log.Logger = new FileLogger(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), App.AssemblyCompany, App.AssemblyProduct, "logs"));
            Application.NewDocument += doc => RegistAssembly(doc);
            Application.DocumentOpen += doc => RegistAssembly(doc);
            Application.WindowActivate += (doc, window) => SetActiveAssembly(documents, doc);
            // cancel is left untouched, so closing always goes on; a document with no assembly
            // gives null, which ReleaseAssembly ignores.
            Application.DocumentBeforeClose += (Word.Document doc, ref bool cancel) => ReleaseAssembly(documents.Find(doc.FullName));
            // May register the active document as a side effect, through
            // GetActiveDocumentAssembly.
            Application.WindowSelectionChange += selection => GetActiveDocumentAssembly()?.SeletionChanged(selection);
            foreach (Word.Document doc in Application.Documents)
            {
                RegistAssembly(doc);
            }
        }

        private void ThisAddIn_Shutdown(object sender, EventArgs e)
        {
            // ToList takes a copy of the collection before each assembly is saved.
            documents.ToList().ForEach(SaveCorrectMistakes);
        }

        private void InternalStartup()
        {
            Startup += ThisAddIn_Startup;
            Shutdown += ThisAddIn_Shutdown;
        }

        public DocumentCollection GetHostCollection()
        {
            return documents;
        }

        public IList<DocumentAssembly> GetHostAssemblyCollection()
        {
            return documents;
        }

        /// <summary>
        /// The assembly of Word's active document, registered on first use.
        /// </summary>
        public DocumentAssembly GetActiveDocumentAssembly()
        {
            // With no open document there is no active one, and null is returned.
            if (Application.Documents.Count == 0)
            {
                return null;
            }
            Word.Document doc = Application.ActiveDocument;
            var assembly = documents.Find(doc.FullName);
            if (assembly is null)
            {
                // RegistAssembly finishes synchronously via Task.FromResult, so .Result does not
                // wait; it also marks the document active.
                return RegistAssembly(doc).Result;
            }
            SetActiveAssembly(documents, doc);
            return assembly;
        }

        /// <summary>
        /// This and the two methods below all return the assembly flagged by FindActive; they read
        /// only the collection, not Word's active document.
        /// </summary>
        public DocumentAssembly GetActiveAssembly()
        {
            return documents.FindActive();
        }

        public DocumentAssembly GetMarkedActiveAssembly()
        {
            return documents.FindActive();
        }

        public DocumentAssembly GetMarkedActiveDocumentAssembly()
        {
            return documents.FindActive();
        }

        public Task<DocumentAssembly> RegistAssembly(object hoster)
        {
            var doc = (Word.Document)hoster;
            var assembly = documents.Find(doc.FullName);
            if (assembly is null)
            {
                // A new assembly is stamped with the current Unix time in seconds and takes the
                // collection's host.
                assembly = new DocumentAssembly(doc, DateTimeOffset.Now.ToUnixTimeSeconds()) { Host = documents.Host };
                documents.Add(assembly);
                Log.Information("Document {0} registered.", doc.FullName);
            }
            // Runs even when the document was already registered, so opening it again makes it
            // active again.
            SetActiveAssembly(documents, doc);
            return Task.FromResult(assembly);
        }

        public Task ReleaseAssembly(DocumentAssembly assembly)
        {
            if (assembly is not null)
            {
                // Mistakes are saved before the task panel is disposed and the assembly removed.
                SaveCorrectMistakes(assembly);
                assembly.TaskPanel?.Dispose();
                documents.Remove(assembly);
            }
            return Task.CompletedTask;
        }

        public void SaveCorrectMistakes(DocumentAssembly assembly)
        {
            assembly.SaveCorrectionMistake();
        }

        public void SetActiveAssembly(IList<DocumentAssembly> collection, object doc)
        {
            var fullName = ((Word.Document)doc).FullName;
            foreach (var assembly in collection)
            {
                // Every assembly is visited, so the previous active one is cleared in the same
                // pass; a name with no matching UniqueId leaves none active.
                assembly.IsActive = assembly.UniqueId == fullName;
            }
        }

        public void SetAllAssemblyUnActive(IList<DocumentAssembly> collection)
        {
            foreach (var assembly in collection)
            {
                assembly.IsActive = false;
            }
        }

        /// <summary>
        /// Puts saved mistakes back on the active document: each is found again in its text as a Word
        /// mistake (one no longer found is left out) and the task panel lists them as a saved result.
        /// </summary>
        public void LoadHistory(List<Quadalor_Common.Models.Corrections.CorrectionMistake> mistakes)
        {
            var assembly = GetActiveDocumentAssembly();
            // ReLocateMistake yields null for a mistake it cannot find again, and those are
            // dropped.
            var located = mistakes.Select(assembly.ReLocateMistake).Where(x => x is not null).ToList();
            assembly.ShowTaskPanel(true);
            assembly.Proof.ViewModel.Initialize(located, true);
        }
    }
}
