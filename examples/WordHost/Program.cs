// The host example: does Word's part with the Word stand-in, starts the add-in and reads the user's
// document actions from standard input, one a line (see README).
using System;
using System.Threading;
using System.Windows.Forms;
using Word = Microsoft.Office.Interop.Word;

namespace WordHost
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            // The Word application that the add-in and every console command work on.
            Word.Application app = new Word.Application();
            // With a path argument, that file is opened; otherwise a new blank document is added,
            // so ActiveDocument exists before the add-in loads.
            if (args.Length > 0)
            {
                // The interop Open takes its arguments by ref, so the path is boxed into an object
                // local.
                object path = args[0];
                app.Documents.Open(ref path);
            }
            else
            {
                app.Documents.Add();
            }
            var addIn = new AMP.ThisAddIn();
            addIn.Load(app);

            // A control owned by the main thread. CreateControl gives it a window handle, which
            // Invoke and BeginInvoke from the reader thread need in order to run calls on this
            // thread.
            Control ui = new Control();
            ui.CreateControl();
            // Reading standard input on a separate thread leaves the main STA thread free for the
            // message loop. Invoke blocks until each command finishes, so commands run one at a
            // time and in input order.
            Thread reader = new Thread(delegate()
            {
                string line;
                // The loop ends at end of input or at a line that reads "quit" after trimming.
                while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
                {
                    string command = line;
                    ui.Invoke(new MethodInvoker(delegate { Run(app, command); }));
                }
                // This ends the Application.Run loop on the main thread, which then unloads the
                // add-in.
                ui.BeginInvoke(new MethodInvoker(Application.ExitThread));
            });
            // As a background thread, it does not keep the process alive while it is blocked in
            // ReadLine.
            reader.IsBackground = true;
            reader.Start();
            Application.Run();
            addIn.Unload();
        }

        /// <summary>
        /// The line is split at its first space only. For example, "type hello world" gives command
        /// "type" and argument "hello world". Any exception is printed as "error: ..." and the next
        /// line is still read.
        /// </summary>
        static void Run(Word.Application app, string line)
        {
            string[] words = line.Trim().Split(new char[] { ' ' }, 2);
            string arg = words.Length > 1 ? words[1] : "";
            try
            {
                switch (words[0])
                {
                    case "cursor":
                        int n;
                        // A numeric argument picks the n-th content control, counting from 1 in
                        // ContentControls order. Any other argument picks the first control with
                        // that Tag. For example, "cursor 2" selects the second control; 0 or a
                        // negative number never matches.
                        bool byNumber = int.TryParse(arg, out n);
                        int i = 0;
                        foreach (Word.ContentControl cc in app.ActiveDocument.ContentControls)
                        {
                            // The counter advances only in number mode, because ++i is evaluated
                            // only on that branch.
                            if (byNumber ? ++i == n : cc.Tag == arg)
                            {
                                Word.Range r = cc.Range;
                                // Collapsing to the start puts the caret at the beginning of the
                                // control's range instead of selecting its whole contents.
                                object start = Word.WdCollapseDirection.wdCollapseStart;
                                r.Collapse(ref start);
                                r.Select();
                                return;
                            }
                        }
                        Console.WriteLine("no such content control: " + arg);
                        break;
                    case "type":
                        app.Selection.TypeText(arg);
                        break;
                    case "insert":
                        object transform = Type.Missing;
                        // Type.Missing stands for the optional transform argument of InsertXML.
                        app.Selection.InsertXML(arg, ref transform);
                        break;
                    case "select":
                        string[] pos = arg.Split(' ');
                        // "select 10 20" sets the selection to start 10 and end 20. A missing or
                        // non-numeric position throws, and the catch below reports it.
                        app.Selection.SetRange(int.Parse(pos[0]), int.Parse(pos[1]));
                        break;
                    case "save":
                        // Without a path the document is saved in place; with a path it goes
                        // through SaveAs.
                        if (arg == "")
                        {
                            app.ActiveDocument.Save();
                        }
                        else
                        {
                            object path = arg;
                            app.ActiveDocument.SaveAs(ref path);
                        }
                        break;
                    case "print":
                        Print(app.ActiveDocument);
                        break;
                    case "close":
                        app.ActiveDocument.Close();
                        break;
                    // An empty line is ignored rather than printing the help text.
                    case "":
                        break;
                    default:
                        Console.WriteLine("commands: cursor <n|tag>, type <text>, insert <WordML>, select <start> <end>, save [path], print, close, quit");
                        break;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("error: " + ex.Message);
            }
        }

        /// <summary>
        /// Writes the document's full name and its text, with Word's \r paragraph marks turned into
        /// newlines. Then it writes the cursor position, each content control with its tag, ID,
        /// range and placeholder text, and each document variable.
        /// </summary>
        static void Print(Word.Document doc)
        {
            Console.WriteLine("== " + doc.FullName);
            Console.WriteLine(doc.Content.Text.Replace("\r", Environment.NewLine));
            Console.WriteLine("== content controls (cursor at " + doc.ActiveWindow.Selection.Start + ")");
            foreach (Word.ContentControl cc in doc.ContentControls)
            {
                string indent = "";
                // Two spaces are added per enclosing control. For example, a control nested inside
                // two others is indented four spaces.
                for (Word.ContentControl p = cc.ParentContentControl; p != null; p = p.ParentContentControl)
                {
                    indent += "  ";
                }
                Console.WriteLine(indent + cc.Tag + " [ID " + cc.ID + ", " + cc.Range.Start + "-" + cc.Range.End + "] " + cc.PlaceholderText.Value);
            }
            Console.WriteLine("== variables");
            foreach (Word.Variable v in doc.Variables)
            {
                Console.WriteLine(v.Name + " = " + v.Value);
            }
        }
    }
}
