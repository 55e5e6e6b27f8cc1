using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

using WordTools = AMP.WordDocumentTools.WordTools;

namespace AMP.TaskPanel.Templates
{
    /// <summary>
    /// All libraries by name: the built-in library, shared from the add-in's data folder, and the
    /// libraries listed in the user's profile file, &lt;TemplateLibraryCollection&gt; holding each
    /// local library in full and a &lt;SharedLibrary Path=".."/&gt; for each shared one.
    /// </summary>
    public class TemplateLibraryCollection
    {
        private const string BUILTIN_FILE = "WelreVanLib.xml";
        private Dictionary<string, TemplateLibrary> m_libs = new Dictionary<string, TemplateLibrary>();

        public static string GetFileName()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "AMP", "TemplateLibraries.xml");
        }

        /// <summary>
        /// A profile library with the built-in library's name replaces it.
        /// </summary>
        public static TemplateLibraryCollection Load()
        {
            TemplateLibraryCollection tlc = new TemplateLibraryCollection();
            tlc.addLib(TemplateLibrary.ImportFromFile(Path.Combine(WordTools.GetAmpDataDir(), BUILTIN_FILE), true));
            if (File.Exists(GetFileName()))
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(GetFileName());
                foreach (XmlElement e in doc.DocumentElement.ChildNodes)
                {
                    if (e.Name == "SharedLibrary")
                    {
                        // A shared file that is gone (an unreachable share) is left out.
                        if (File.Exists(e.GetAttribute("Path")))
                        {
                            tlc.addLib(TemplateLibrary.ImportFromFile(e.GetAttribute("Path"), true));
                        }
                    }
                    else
                    {
                        tlc.addLib(TemplateLibrary.FromXml(e, true, null));
                    }
                }
            }
            return tlc;
        }

        public Dictionary<string, TemplateLibrary> getLibCollection()
        {
            return m_libs;
        }

        public void addLib(TemplateLibrary lib)
        {
            m_libs[lib.LibName] = lib;
        }

        /// <summary>
        /// Shared libraries are editable only in lib dev mode, so only then are they written back.
        /// </summary>
        public void saveToFile()
        {
            string builtin = Path.Combine(WordTools.GetAmpDataDir(), BUILTIN_FILE);
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("TemplateLibraryCollection");
            doc.AppendChild(root);
            foreach (TemplateLibrary tl in m_libs.Values)
            {
                if (tl.IsLocal)
                {
                    root.AppendChild(tl.ToXml(doc));
                    continue;
                }
                if (WordTools.isLibDevMode)
                {
                    tl.ExportToFile(tl.FileName);
                }
                if (tl.FileName != builtin)
                {
                    XmlElement shared = doc.CreateElement("SharedLibrary");
                    shared.SetAttribute("Path", tl.FileName);
                    root.AppendChild(shared);
                }
            }
            Directory.CreateDirectory(Path.GetDirectoryName(GetFileName()));
            doc.Save(GetFileName());
        }
    }
}
