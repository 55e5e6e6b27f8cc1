using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using AMP;
using Xunit;
using ConfigReader = AnyModal.ConfigurationManager.ConfigReader;
using Word = Microsoft.Office.Interop.Word;
using WordTools = AMP.WordDocumentTools.WordTools;

namespace AMP.Tests
{
    [CollectionDefinition("AddIn")]
    public class AddInCollection
    {
    }

    /// <summary>
    /// Starts ThisAddIn through the add-in runtime on a Word document the test gives (WordML text), with the
    /// user's profile in a temporary folder; Dispose unloads it. Also: pumping messages, answering modal
    /// dialogs, clicking the ribbon.
    /// </summary>
    public sealed class AddInFixture : IDisposable
    {
        public static readonly string Profile = Path.Combine(Path.GetTempPath(), "amp-tests-" + Process.GetCurrentProcess().Id);

        public readonly Word.Application App;
        public readonly Word.Document Doc;
        public readonly ThisAddIn AddIn;

        static AddInFixture()
        {
            Directory.CreateDirectory(Profile);
            Environment.SetEnvironmentVariable("HOME", Profile);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Profile);
        }

        public AddInFixture(string wordML)
        {
            App = new Word.Application();
            string file = Path.Combine(Profile, "doc" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(file, wordML);
            object path = file;
            Doc = App.Documents.Open(ref path);
            AddIn = new ThisAddIn();
            AddIn.Load(App);
        }

        public void Dispose()
        {
            AddIn.Unload();
            WordTools.Ribbon.Dispose();
            // The checker thread is static in ThisAddIn and bound to this add-in: stop it for the next one.
            FieldInfo field = typeof(ThisAddIn).GetField("errorThread_", BindingFlags.NonPublic | BindingFlags.Static);
            object checker = field.GetValue(null);
            if (checker != null)
            {
                ((System.Windows.Forms.Timer)checker.GetType().GetField("startErrorCheckTimer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(checker)).Enabled = false;
                field.SetValue(null, null);
            }
            foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
            {
                f.Dispose();
            }
        }

        /// <summary>
        /// Points the server replacement at the tests' ServerData and the vocabulary cache at a folder in
        /// the profile, which it returns; Disconnect undoes it
        /// </summary>
        public static string Connect()
        {
            string common = Path.Combine(Profile, "vocab") + Path.DirectorySeparatorChar;
            ConfigReader.SetValue("ServerDataDir", Path.Combine(Path.GetDirectoryName(new Uri(typeof(AddInFixture).Assembly.CodeBase).LocalPath), "ServerData"));
            ConfigReader.SetValue("CommonDirectory", common);
            return common;
        }

        public static void Disconnect()
        {
            ConfigReader.Reset("ServerDataDir");
            ConfigReader.Reset("CommonDirectory");
        }

        /// <summary>
        /// A document file's WordML with the given body
        /// </summary>
        public static string Document(string body)
        {
            return "<w:document xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\"><w:body>" + body + "</w:body></w:document>";
        }

        /// <summary>
        /// A content control with the given tag around content
        /// </summary>
        public static string Cc(string tag, params string[] content)
        {
            return "<w:sdt><w:sdtPr><w:tag w:val=\"" + tag + "\"/></w:sdtPr><w:sdtContent>" + string.Concat(content) + "</w:sdtContent></w:sdt>";
        }

        /// <summary>
        /// A paragraph of text
        /// </summary>
        public static string P(string text)
        {
            return "<w:p><w:r><w:t>" + text + "</w:t></w:r></w:p>";
        }

        /// <summary>
        /// A template with an element of each kind: sections with titles, bodies and a subsection, a name and
        /// an address block, a format element, a bookmark format and a condition
        /// </summary>
        public static readonly string Template = Document(P("Letter") + Cc("AMP",
            Cc("Section", Cc("TitleFormat", P("Allergies")), Cc("BodyFormat", P("Allergy list")),
                Cc("SubSection", Cc("TitleFormat", P("Drugs")), Cc("BodyFormat", P("Drug list")))),
            Cc("Name", Cc("FirstNameFormat", P("First")), Cc("LastNameFormat", P("Last"))),
            Cc("Address", Cc("CityFormat", P("City"))),
            Cc("Section", Cc("TitleFormat", P("Plan"), Cc("Format", P("date"))), Cc("BookmarkFormat", P("bm")),
                Cc("Conditional", P("if any")))));

        /// <summary>
        /// The n-th content control with the given tag in the active document
        /// </summary>
        public Word.ContentControl Control(string tag, int n = 0)
        {
            return App.ActiveDocument.ContentControls.Cast<Word.ContentControl>().Where(c => c.Tag == tag).ElementAt(n);
        }

        /// <summary>
        /// Puts the cursor at the start of the control's text, as a click there would
        /// </summary>
        public void MoveTo(Word.ContentControl cc)
        {
            Word.Range r = cc.Range;
            object start = Word.WdCollapseDirection.wdCollapseStart;
            r.Collapse(ref start);
            r.Select();
        }

        /// <summary>
        /// Runs the message loop for the given time (timers, marshalled calls)
        /// </summary>
        public static void Pump(int ms)
        {
            Stopwatch w = Stopwatch.StartNew();
            while (w.ElapsedMilliseconds < ms)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Runs the message loop until done, at most for the given time
        /// </summary>
        public static void Until(Func<bool> done, int ms)
        {
            Stopwatch w = Stopwatch.StartNew();
            while (!done() && w.ElapsedMilliseconds < ms)
            {
                Pump(20);
            }
        }

        /// <summary>
        /// Runs act and answers the first modal dialog it opens with the given result; returns that dialog's
        /// title, or null when none opened. A dialog not closed within 10 s is closed.
        /// </summary>
        public static string Answer(DialogResult answer, Action act)
        {
            return Answer(delegate(Form f) { f.DialogResult = answer; }, act);
        }

        /// <summary>
        /// As above, but respond acts on the dialog and closes it (sets controls, clicks a button)
        /// </summary>
        public static string Answer(Action<Form> respond, Action act)
        {
            string title = null;
            AnswerEach(act, delegate(Form f)
            {
                if (title == null)
                {
                    title = f.Text;
                    respond(f);
                }
            });
            return title;
        }

        /// <summary>
        /// Runs act and gives each modal window it opens, once settled, to respond; a window still open
        /// after 10 s is closed.
        /// </summary>
        public static void AnswerEach(Action act, Action<Form> respond)
        {
            Dictionary<Form, long> seen = new Dictionary<Form, long>();
            Stopwatch w = Stopwatch.StartNew();
            System.Windows.Forms.Timer t = new System.Windows.Forms.Timer();
            t.Interval = 50;
            t.Tick += delegate
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToArray())
                {
                    long since;
                    if (!seen.TryGetValue(f, out since))
                    {
                        seen[f] = w.ElapsedMilliseconds;
                    }
                    else if (since >= 0 && w.ElapsedMilliseconds - since > 300)
                    {
                        // A dialog is answered once it has settled.
                        seen[f] = -1;
                        respond(f);
                    }
                    else if (w.ElapsedMilliseconds > 10000)
                    {
                        f.Close();
                    }
                }
            };
            t.Start();
            try
            {
                act();
            }
            finally
            {
                t.Dispose();
            }
        }

        /// <summary>
        /// The control with the given text in the ribbon's window
        /// </summary>
        public static T RibbonControl<T>(string text) where T : Control
        {
            Form ribbon = Application.OpenForms.Cast<Form>().First(f => f.Text == "Ribbon");
            return Find<T>(ribbon, c => c.Text.StartsWith(text) || c.Name == text);
        }

        /// <summary>
        /// Clicks a ribbon toggle button
        /// </summary>
        public static void ClickRibbon(string label)
        {
            CheckBox box = RibbonControl<CheckBox>(label);
            Assert.True(box.Enabled, label + " is disabled");
            box.Checked = !box.Checked;
        }

        /// <summary>
        /// The first visible control of type T under parent that matches
        /// </summary>
        public static T Find<T>(Control parent, Func<T, bool> match) where T : Control
        {
            foreach (Control c in parent.Controls)
            {
                T found = c as T;
                if (found != null && match(found))
                {
                    return found;
                }
                found = Find<T>(c, match);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
