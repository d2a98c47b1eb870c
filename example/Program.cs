// The start: a short console program that does the part of Visual Studio, the host, and no more.
// Usage: example.exe <template folder> <project folder> <node>...
using System;
using System.IO;
using CollectionBuilderAddin;
using EnvDTE;
using Extensibility;
using Microsoft.Office.Core;

/// <summary>
/// A host for running Connect without Visual Studio: it connects the add-in in UISetup mode, prints
/// the controls that ended up on the Class View Item bar, runs the command once for each node
/// argument, and then lists the files in the project folder.
/// </summary>
class Program
{
    const string CommandName = "CollectionBuilderAddin.Connect.CollectionCommand";

    static void Main(string[] args)
    {
        _DTE dte = new _DTE();
        dte.Solution.TemplatePath = Path.GetFullPath(args[0]);
        dte.ActiveSolutionProjects = new object[] { new Project(args[1]) };
        Connect connect = new Connect();
        Array custom = new object[0];
        connect.OnConnection(dte, ext_ConnectMode.ext_cm_UISetup, new AddIn { ProgID = "CollectionBuilderAddin.Connect" }, ref custom);
        foreach (CommandBarControl control in dte.CommandBars["Class View Item"].Controls)
        {
            Console.WriteLine("Class View Item: " + control.Caption);
        }
        for (int i = 2; i < args.Length; i++)
        {
            // An argument that contains a dot is selected as a class (Shop.Order gives namespace
            // Shop and class Order), and any other argument is selected as a namespace; the tests
            // expect a namespace to come back invisible, so Exec is skipped for it.
            dte.SelectedItems.SelectionContainer.Nodes = new object[] { args[i].Contains(".") ? (object)new CodeClass(args[i]) : new CodeNamespace(args[i]) };
            vsCommandStatus status = 0;
            object text = null;
            connect.QueryStatus(CommandName, vsCommandStatusTextWanted.vsCommandStatusTextWantedNone, ref status, ref text);
            Console.WriteLine(args[i] + ": " + status);
            if ((status & vsCommandStatus.vsCommandStatusEnabled) != 0)
            {
                object varIn = null, varOut = null;
                bool handled = false;
                connect.Exec(CommandName, vsCommandExecOption.vsCommandExecOptionDoDefault, ref varIn, ref varOut, ref handled);
            }
        }
        // After Shop.Order, the tests expect this listing to show CollectionWithEvents.cs and
        // OrderCollection.cs.
        foreach (string file in Directory.GetFiles(args[1]))
        {
            Console.WriteLine(Path.GetFileName(file));
        }
    }
}
