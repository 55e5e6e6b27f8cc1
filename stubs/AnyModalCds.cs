// Stand-in for the AnyModalCds library: error reporting (to standard error), object ids, vocabulary entries
// (serialized with XmlSerializer: VocabularyEntry elements without namespace, their fields in urn:cds) and
// AnyModalPublish.SaxonXpath on .NET's own XPath.
using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Xml.XPath;

namespace AnyModalCds.ErrorReporting
{
    public static class ErrorUtil
    {
        public static void ReportException(Exception e)
        {
            Console.Error.WriteLine(e);
            MessageBox.Show(e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static void ReportSilentException(Exception e)
        {
            Console.Error.WriteLine(e);
        }

        public static void ReportSilentMsg(string msg)
        {
            Console.Error.WriteLine(msg);
        }
    }
}

namespace AnyModalCds
{
    public class ObjectId
    {
        public string root;
    }

    public static class ObjectIdTools
    {
        public static ObjectId construct(string root)
        {
            ObjectId oid = new ObjectId();
            oid.root = root;
            return oid;
        }
    }

    // A point in time written as yyyyMMddHHmmss followed by the UTC offset, e.g. 19700101120101-0000.
    public class Time
    {
        public string time;

        private DateTime Utc()
        {
            DateTime t = DateTime.ParseExact(time.Substring(0, 14), "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
            if (time.Length >= 19)
            {
                int minutes = int.Parse(time.Substring(15, 2)) * 60 + int.Parse(time.Substring(17, 2));
                t = t.AddMinutes(time[14] == '-' ? minutes : -minutes);
            }
            return t;
        }

        public static bool operator <(Time a, Time b)
        {
            return a.Utc() < b.Utc();
        }

        public static bool operator >(Time a, Time b)
        {
            return a.Utc() > b.Utc();
        }
    }

    [XmlType(Namespace = "urn:cds")]
    public class VocabularyEntry
    {
        public string code;
        public string displayName;
        // "1" marks the default code of a display name.
        public string state;
        [XmlArrayItem("codeRelations")]
        public CodeRelation[] codeRelations;
    }

    [XmlType(Namespace = "urn:cds")]
    public class CodeRelation
    {
        public string relationship;
        public VocabularyEntry relatedCode;
    }

    public static class AnyModalPublish
    {
        public static string SaxonXpath(string xml, string xpath)
        {
            XPathExpression expression = XPathExpression.Compile(xpath);
            object result = new XPathDocument(new StringReader(xml)).CreateNavigator().Evaluate(expression);
            XPathNodeIterator nodes = result as XPathNodeIterator;
            if (nodes != null)
            {
                return nodes.MoveNext() ? nodes.Current.Value : "";
            }
            return Convert.ToString(result, CultureInfo.InvariantCulture);
        }
    }
}

namespace AnyModalCds.DataView
{
    public class VocabularyEntryArray
    {
        public string Time;
        [XmlElement("VocabularyEntry")]
        public VocabularyEntry[] VocabularyEntries;
    }
}
