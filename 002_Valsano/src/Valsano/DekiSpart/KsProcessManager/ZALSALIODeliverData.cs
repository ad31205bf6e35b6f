/*
 * Reads an XML index of revisions and exposes it as a list. Each entry names a KPD file whose task
 * tree is loaded only when first requested. Load passes the index file to Revisions.LoadRevisions,
 * which keeps one Revision per Revision element under a Revisions root and resolves each filename
 * attribute against the index file's folder. Revision.RootTask opens its KPD file on first access
 * and caches the root task.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Valsano.Utils.KPD;
using System.IO;


namespace Valsano.DekiSpart.KsProcessManager
{
    public class ZALSALIODeliverData
    {
        /// <summary>
        /// Created once; Load refills this same instance, so a reference taken from RevisionData
        /// stays current across loads.
        /// </summary>
        private Revisions _Revisions = new Revisions();

        public bool Load(string filename)
        {
            return _Revisions.LoadRevisions(filename);
        }

        public Revisions RevisionData
        {
            get { return this._Revisions; }
        }


        /// <summary>
        /// 第２階層部分
        /// </summary>
        public class Revision
        {
            private string _Title = "";
            private string _FileName = "";
            private bool _isActive = false;
            private KPDRootTaskItem _RootTask = null;

            internal Revision(string title, string filename, bool isActive)
            {
                this._Title = title;
                this._FileName = filename;
                this._isActive = isActive;
                this._RootTask = null;
            }

            public string Title
            {
                get { return this._Title; }
                set { this._Title = value; }
            }

            public string FileName
            {
                get { return this._FileName; }
                set { this._FileName = value; }
            }


            public bool IsActive
            {
                get { return this._isActive; }
                set { this._isActive = value; }
            }

            public KPDRootTaskItem RootTask
            {
		        get 
		        { 
                    // Loaded on first access and cached; changing FileName afterwards does not
                    // reload it.
                    if (this._RootTask == null)
                    {
                        KPDFile kpd = new KPDFile();
                        kpd.LoadFromFile(this._FileName);
                        this._RootTask = kpd.RootTask;
                    }

                    return this._RootTask;
                }
	       }
       }

        /// <summary>
        /// 第１階層部分
        /// </summary>
        public class Revisions
        {
            private List<Revision> _Collection = new List<Revision>();

            internal Revisions()
            {
                this._Collection = new List<Revision>();
            }

            internal bool LoadRevisions(string filename)
            {
                // A missing file returns false before Clear, so earlier entries are kept. A wrong
                // root element returns false after Clear, leaving the list empty.
                if (!File.Exists(filename))
                {
                    return false;
                }

                this._Collection.Clear();

                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                // Malformed XML makes Load throw, and the exception is not caught here.
                doc.Load(filename);
                
                if (doc.DocumentElement.Name != "Revisions")
                {
                    return false;
                }

                XmlElement child = doc.DocumentElement;
                foreach (XmlElement elem in child.ChildNodes)
                {
                    if (elem.Name == "Revision")
                    {
                        // An index at folder\rev.xml with filename="r1.kpd" gives folder\r1.kpd; a
                        // missing attribute gives an empty string, so the path is just the folder
                        // plus a backslash.
                        string filepath = Path.GetDirectoryName(filename) + "\\" + elem.GetAttribute("filename");
                        // isActive is true only for the exact lowercase text "true".
                        Revision rev = new Revision(elem.GetAttribute("title"), filepath, elem.GetAttribute("isActive").Equals("true"));
                        this._Collection.Add(rev);
                    }
                }

                return true;
            }


            public int Count
            {
                get
                {
                    return this._Collection.Count;
                }
            }

            public Revision this[int index]
            {
                get
                {
                    return this._Collection[index];
                }
            }


            /// <summary>
            /// A public GetEnumerator is enough for foreach to work over Revisions.
            /// </summary>
            public System.Collections.Generic.IEnumerator<Revision> GetEnumerator()
            {
                return this._Collection.GetEnumerator();
            }
        }
    }
}
