// Stand-in for the AnyModalCds server access (ServerAccess.ServerAccessConfigDialog, the vocabulary service and
// the document-model repository): a small replacement that serves what data files in a folder on this machine
// hold. The folder is the setting ServerDataDir, else the environment variable AMP_SERVER_DATA; with neither, or
// when the folder does not exist, there is no connection and getServerAccess() returns null.
// Folder format:
//   server.xml                          <Server InternalVersion="2420" Customer="2.16.840.1.113883.3.21.1"/>
//   <oid root>/<vocabulary name>.xml    a VocabularyEntryArray as XmlSerializer writes it (the same as the add-in's
//                                       NormalizedForms/SurfaceForms cache files): Time is the vocabulary's update
//                                       time (yyyyMMddHHmmss-zzzz), the VocabularyEntry elements its content
//   <customer root>/AbbreviationMap.xml <AbbreviationMap><Abbreviation writtenForm="" abbreviatedForm=""
//                                       expandedForm="" type=""/>...</AbbreviationMap>, served as text
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using AnyModalCds.DataView;

namespace AnyModalCds.ServerAccess
{
    public class ServerAccessConfigDialog
    {
        private static ServerAccessConfigDialog s_singleton = new ServerAccessConfigDialog();

        public static ServerAccessConfigDialog getSingleton()
        {
            return s_singleton;
        }

        private static string DataDir()
        {
            string dir = AnyModal.ConfigurationManager.ConfigReader.GetValue("ServerDataDir", Environment.GetEnvironmentVariable("AMP_SERVER_DATA"));
            return !string.IsNullOrEmpty(dir) && Directory.Exists(dir) ? dir : null;
        }

        public string Customer
        {
            get
            {
                ServerAccess access = getServerAccess();
                return access == null ? null : access.ServerAttribute("Customer");
            }
        }

        public ServerAccess getServerAccess()
        {
            string dir = DataDir();
            return dir == null ? null : new ServerAccess(dir);
        }
    }

    public class ServerAccess
    {
        private string m_dir;

        internal ServerAccess(string dir)
        {
            m_dir = dir;
        }

        internal string ServerAttribute(string name)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(Path.Combine(m_dir, "server.xml"));
            return doc.DocumentElement.GetAttribute(name);
        }

        public bool isInternalVersionAtLeast(int version)
        {
            return int.Parse(ServerAttribute("InternalVersion")) >= version;
        }

        public WSVocabularyImplService getVocabularyService()
        {
            return new WSVocabularyImplService(m_dir);
        }

        public AnyModalCds.DataModel.DocumentModelRepositoryServiceCache getDocumentModelRepository()
        {
            return new AnyModalCds.DataModel.DocumentModelRepositoryServiceCache(m_dir);
        }
    }
}

namespace AnyModalCds
{
    public class WSVocabularyImplService
    {
        private string m_dir;

        internal WSVocabularyImplService(string dir)
        {
            m_dir = dir;
        }

        private VocabularyEntryArray Read(ObjectId oid, string vocabName)
        {
            using (StreamReader reader = new StreamReader(Path.Combine(Path.Combine(m_dir, oid.root), vocabName + ".xml")))
            {
                return (VocabularyEntryArray)new XmlSerializer(typeof(VocabularyEntryArray)).Deserialize(reader);
            }
        }

        public Time getUpdateTime(ObjectId oid, string vocabName)
        {
            Time time = new Time();
            time.time = Read(oid, vocabName).Time;
            return time;
        }

        public VocabularyEntry[] getContent(ObjectId oid, string vocabName)
        {
            return Read(oid, vocabName).VocabularyEntries;
        }
    }
}

namespace AnyModalCds.DataModel
{
    public class DocumentModelRepositoryServiceCache
    {
        private string m_dir;

        internal DocumentModelRepositoryServiceCache(string dir)
        {
            m_dir = dir;
        }

        // Null when the customer has no abbreviation map.
        public string fetchAbbreviationMap(ObjectId customerOid)
        {
            string path = Path.Combine(Path.Combine(m_dir, customerOid.root), "AbbreviationMap.xml");
            return File.Exists(path) ? File.ReadAllText(path) : null;
        }
    }
}
