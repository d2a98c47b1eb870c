using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CollectionBuilderAddin;
using EnvDTE;
using Extensibility;
using Microsoft.CSharp;
using Xunit;
using static EnvDTE.vsCommandStatus;
using static EnvDTE.vsCommandStatusTextWanted;

public class ConnectTests : IDisposable
{
    const string CommandName = "CollectionBuilderAddin.Connect.CollectionCommand";
    readonly _DTE dte = new _DTE();
    readonly Connect connect = new Connect();
    /// <summary>
    /// The random name keeps runs from sharing a folder, which matters because the stub's File.Copy
    /// throws when the target file already exists.
    /// </summary>
    readonly string project = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

    public ConnectTests()
    {
        Directory.CreateDirectory(project);
        dte.Solution.TemplatePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../templates");
        dte.ActiveSolutionProjects = new object[] { new Project(project) };
    }

    public void Dispose()
    {
        Directory.Delete(project, true);
    }

    void ConnectIn(ext_ConnectMode mode)
    {
        Array custom = new object[0];
        connect.OnConnection(dte, mode, new AddIn { ProgID = "CollectionBuilderAddin.Connect" }, ref custom);
    }

    vsCommandStatus Query(object node, vsCommandStatusTextWanted neededText, string commandName = CommandName)
    {
        // Replacing Nodes makes this node the only selection, which is what
        // SelectionContainer.Item(1) returns.
        dte.SelectedItems.SelectionContainer.Nodes = new[] { node };
        vsCommandStatus status = 0;
        object text = null;
        connect.QueryStatus(commandName, neededText, ref status, ref text);
        return status;
    }

    bool Exec(string className, vsCommandExecOption option = vsCommandExecOption.vsCommandExecOptionDoDefault, string commandName = CommandName)
    {
        dte.SelectedItems.SelectionContainer.Nodes = new object[] { new CodeClass(className) };
        object varIn = null, varOut = null;
        bool handled = false;
        connect.Exec(commandName, option, ref varIn, ref varOut, ref handled);
        return handled;
    }

    string[] Files()
    {
        return Directory.GetFiles(project).Select(Path.GetFileName).OrderBy(name => name).ToArray();
    }

    string Read(string file)
    {
        return File.ReadAllText(Path.Combine(project, file));
    }

    /// <summary>
    /// Reports whether any form was open at some tick. It polls Application.OpenForms every 200 ms
    /// from a WinForms timer and closes the newest open form. This timer ticks only while a message
    /// loop pumps, so a form is caught only if something modal is pumping during action().
    /// </summary>
    static bool ShowsMessageBox(Action action)
    {
        bool shown = false;
        Timer timer = new Timer { Interval = 200 };
        timer.Tick += delegate
        {
            if (Application.OpenForms.Count > 0)
            {
                shown = true;
                Application.OpenForms[Application.OpenForms.Count - 1].Close();
            }
        };
        timer.Start();
        action();
        timer.Stop();
        return shown;
    }

    [Fact]
    public void UISetupRegistersTheCommandAndRecreatesItOnRepeat()
    {
        ConnectIn(ext_ConnectMode.ext_cm_UISetup);
        Command first, second;
        Assert.True(connect.HasCommand(CommandName, out first));
        // A second UISetup has to replace the command rather than add it again: the stub's
        // AddNamedCommand throws on a name it already holds, and the bar must still end up with a
        // single control.
        ConnectIn(ext_ConnectMode.ext_cm_UISetup);
        Assert.True(connect.HasCommand(CommandName, out second));
        Assert.NotSame(first, second);
        Assert.Equal(CommandName, second.Name);
        Assert.Equal(new[] { "Create Collection" }, dte.CommandBars["Class View Item"].Controls.Select(control => control.Caption));
        Assert.False(ShowsMessageBox(() => ConnectIn(ext_ConnectMode.ext_cm_UISetup)));
        // With the Class View Item bar gone, the lookup fails, and that failure is expected to
        // show a form rather than escape the call.
        dte.CommandBars.Clear();
        Assert.True(ShowsMessageBox(() => ConnectIn(ext_ConnectMode.ext_cm_UISetup)));
    }

    [Fact]
    public void StartupRegistersNothingSoLookupFindsNoCommand()
    {
        ConnectIn(ext_ConnectMode.ext_cm_Startup);
        Command command;
        Assert.False(connect.HasCommand(CommandName, out command));
        // When nothing is found, HasCommand must also set its out argument to null.
        Assert.Null(command);
        Assert.Empty(dte.CommandBars["Class View Item"].Controls);
    }

    [Fact]
    public void QueryStatusShowsTheCommandForAClassAndHidesItOtherwise()
    {
        ConnectIn(ext_ConnectMode.ext_cm_UISetup);
        CodeClass order = new CodeClass("Shop.Order");
        Assert.Equal(vsCommandStatusSupported | vsCommandStatusEnabled, Query(order, vsCommandStatusTextWantedNone));
        // A namespace node hides the command rather than merely disabling it.
        Assert.Equal(vsCommandStatusInvisible, Query(new CodeNamespace("Shop"), vsCommandStatusTextWantedNone));
        // When the caller asks for the command's text, or queries any other command name, status
        // stays 0.
        Assert.Equal(0, (int)Query(order, vsCommandStatusTextWantedName));
        Assert.Equal(0, (int)Query(order, vsCommandStatusTextWantedNone, "Other.Command"));
    }

    [Fact]
    public void CreateCollectionAddsFilledInTemplatesThatCompile()
    {
        ConnectIn(ext_ConnectMode.ext_cm_UISetup);
        Assert.True(Exec("Shop.Order"));
        Assert.True(Exec("Shop.Customer"));
        Assert.Equal(new[] { "CollectionWithEvents.cs", "CustomerCollection.cs", "OrderCollection.cs" }, Files());
        Assert.Contains("namespace Shop.Collections", Read("CollectionWithEvents.cs"));
        Assert.Contains("class OrderCollection", Read("OrderCollection.cs"));
        Assert.Contains("Shop.Order this[int index]", Read("OrderCollection.cs"));
        // The absence of any # in the added files shows that every placeholder was filled in.
        Assert.DoesNotContain("#", string.Concat(Files().Select(Read)));
        File.WriteAllText(Path.Combine(project, "Shop.cs"), "namespace Shop { public class Order { } public class Customer { } }");
        // The generated files are compiled together with a Shop.cs that defines Order and
        // Customer, because the indexers name Shop.Order and Shop.Customer; warnings are allowed,
        // errors are not.
        CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromFile(new CompilerParameters { GenerateInMemory = true }, Directory.GetFiles(project));
        Assert.DoesNotContain(results.Errors.Cast<CompilerError>(), error => !error.IsWarning);
    }

    [Fact]
    public void SameClassTwiceDeletesTheCopyAndShowsTheError()
    {
        ConnectIn(ext_ConnectMode.ext_cm_UISetup);
        Exec("Shop.Order");
        // Running the same class a second time must show an error and still report handled,
        // leaving only the files from the first run.
        Assert.True(ShowsMessageBox(() => Assert.True(Exec("Shop.Order"))));
        Assert.Equal(new[] { "CollectionWithEvents.cs", "OrderCollection.cs" }, Files());
    }

    [Fact]
    public void ExecLeavesOtherOptionsAndCommandsUnhandled()
    {
        ConnectIn(ext_ConnectMode.ext_cm_UISetup);
        // Exec with PromptUser, or with an unknown command name, must return false and add no
        // files.
        Assert.False(Exec("Shop.Order", vsCommandExecOption.vsCommandExecOptionPromptUser));
        Assert.False(Exec("Shop.Order", vsCommandExecOption.vsCommandExecOptionDoDefault, "Other.Command"));
        Assert.Empty(Files());
    }
}
