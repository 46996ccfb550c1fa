/*
 * Wraps a List of DocumentAssembly behind IList and passes each standard list operation straight
 * to that list. On top of these it adds lookups. Has reports whether a match exists, while Find
 * and FindActive return the first match in list order, or null. Matches are made on UniqueId,
 * CreatedAt or IsActive. The Host value is stored alongside the list, and no method here reads it.
 */
using System;
using System.Collections.Generic;
using Serilog;
using Quadalor_Common.Definitions;

namespace TortaZa.Model.HostApplications
{
    public class DocumentCollection : IList<DocumentAssembly>
    {
        /// <summary>
        /// Every list member works on this list, and the setter is public, so assigning a new list
        /// changes what all of them operate on.
        /// </summary>
        public List<DocumentAssembly> DocumentAssemblies { get; set; } = new List<DocumentAssembly>();

        /// <summary>
        /// Stays WPS unless the constructor that takes a host is used.
        /// </summary>
        private AddinHost host = AddinHost.WPS;

        public AddinHost Host 
        { 
            get { return host; } 
            set { host = value; }
        }

        public DocumentAssembly this[int index] { get => DocumentAssemblies[index]; set => DocumentAssemblies[index] = value; }

        public int Count => DocumentAssemblies.Count;

        /// <summary>
        /// Nothing changes this after construction, so IsReadOnly reports false.
        /// </summary>
        private bool isReadOnly = false;
        public bool IsReadOnly => isReadOnly;

        public DocumentCollection()
        {
            Initialize();
        }

        /// <summary>
        /// Works like the parameterless constructor, except that the host comes from the argument.
        /// </summary>
        public DocumentCollection(AddinHost _isWps)
        {
            host = _isWps;
            Initialize();
        }

        /// <summary>
        /// Both constructors call this, and its body is empty.
        /// </summary>
        public void Initialize()
        {
        }

        /// <summary>
        /// Duplicates are accepted; call Has first to avoid adding a second entry with the same
        /// UniqueId.
        /// </summary>
        public void Add(DocumentAssembly item)
        {
            DocumentAssemblies.Add(item);
        }

        public void Clear()
        {
            DocumentAssemblies.Clear();
        }

        /// <summary>
        /// Uses List.Contains and so the Equals of DocumentAssembly, whereas Has and Find compare
        /// UniqueId only.
        /// </summary>
        public bool Contains(DocumentAssembly item)
        {
            return DocumentAssemblies.Contains(item);
        }

        /// <summary>
        /// Matches by UniqueId, not by reference; an empty collection returns false before item is
        /// read.
        /// </summary>
        public bool Has(DocumentAssembly item)
        {
            bool retVal = false;
            if (Count > 0)
            {
                DocumentAssembly check = DocumentAssemblies.Find(t => t.UniqueId == item.UniqueId);
                if (check != null)
                {
                    retVal = true;
                }
            }
            return retVal;
        }

        public bool Has(string uniqueId)
        {
            bool retVal = false;
            if (Count > 0)
            {
                DocumentAssembly check = DocumentAssemblies.Find(t => t.UniqueId == uniqueId);
                if (check != null)
                {
                    retVal = true;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Needs an exact match, e.g. with entries created at 100 and 200 this returns true for 200
        /// and false for 150.
        /// </summary>
        public bool Has(long createdAt)
        {
            bool retVal = false;
            if (Count > 0)
            {
                DocumentAssembly check = DocumentAssemblies.Find(t => t.CreatedAt == createdAt);
                if (check != null)
                {
                    retVal = true;
                }
            }
            return retVal;
        }

        /// <summary>
        /// The result is the stored entry with the same UniqueId, which may be a different object
        /// from item.
        /// </summary>
        public DocumentAssembly Find(DocumentAssembly item)
        {
            DocumentAssembly retVal = null;
            if (Count > 0)
            {
                DocumentAssembly find = DocumentAssemblies.Find(t => t.UniqueId == item.UniqueId);
                if (find != null)
                {
                    retVal = find;
                }
            }
            return retVal;
        }

        /// <summary>
        /// The guards run in order (empty collection, null id, absent id), and each logs a warning
        /// and returns null.
        /// </summary>
        public DocumentAssembly Find(string uniqueId)
        {
            DocumentAssembly retVal = null;
            if (Count == 0) { Log.Warning("Document collection is empty."); return null; }
            if (uniqueId is null) { Log.Warning("Can not find empty string for unique id."); return null; }
            // Checking Exists first lets a missing id be logged with its value before Find runs.
            if (!DocumentAssemblies.Exists(t => t.UniqueId == uniqueId)) { Log.Warning("Unique id: {0} is not exists in collection.", uniqueId); return null; }
            DocumentAssembly find = DocumentAssemblies.Find(t => t.UniqueId == uniqueId);
            if (find != null)
            {
                retVal = find;
            }
            return retVal;
        }

        /// <summary>
        /// Returns the first active entry in list order, so later active entries are never
        /// returned.
        /// </summary>
        public DocumentAssembly FindActive()
        {
            DocumentAssembly retVal = null;
            if (Count > 0)
            {
                DocumentAssembly find = DocumentAssemblies.Find(t => t.IsActive == true);
                if (find != null)
                {
                    retVal = find;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Forwards to List.CopyTo, which throws if the array has too little room from arrayIndex
        /// onward.
        /// </summary>
        public void CopyTo(DocumentAssembly[] array, int arrayIndex)
        {
            DocumentAssemblies.CopyTo(array, arrayIndex);
        }

        public IEnumerator<DocumentAssembly> GetEnumerator()
        {
            return DocumentAssemblies.GetEnumerator();
        }

        public int IndexOf(DocumentAssembly item)
        {
            return DocumentAssemblies.IndexOf(item);
        }

        public void Insert(int index, DocumentAssembly item)
        {
            DocumentAssemblies.Insert(index, item);
        }

        /// <summary>
        /// Removes only the first element that compares equal, not every entry sharing its
        /// UniqueId.
        /// </summary>
        public bool Remove(DocumentAssembly item)
        {
            return DocumentAssemblies.Remove(item);
        }

        public void RemoveAt(int index)
        {
            DocumentAssemblies.RemoveAt(index);
        }

        /// <summary>
        /// Non-generic enumeration reuses the generic list enumerator.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
