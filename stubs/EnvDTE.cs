// A stand-in for Visual Studio: the IDE's automation model (EnvDTE) as Connect.cs uses it, with
// commands and command bars kept in memory and a solution's projects kept as folders on disk.
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Office.Core;

namespace EnvDTE
{
    [Flags]
    public enum vsCommandStatus { vsCommandStatusSupported = 1, vsCommandStatusEnabled = 2, vsCommandStatusInvisible = 16 }

    public enum vsCommandStatusTextWanted { vsCommandStatusTextWantedNone, vsCommandStatusTextWantedName }

    public enum vsCommandExecOption { vsCommandExecOptionDoDefault, vsCommandExecOptionPromptUser }

    public enum vsCommandStyle { vsCommandStyleText }

    public enum vsFindOptions { vsFindOptionsNone }

    public interface IDTCommandTarget
    {
        void QueryStatus(string commandName, vsCommandStatusTextWanted neededText, ref vsCommandStatus status, ref object commandText);
        void Exec(string commandName, vsCommandExecOption executeOption, ref object varIn, ref object varOut, ref bool handled);
    }

    public interface _dispSelectionEvents_Event { }

    public class _DTE
    {
        public readonly Commands Commands = new Commands();
        public readonly _CommandBars CommandBars = new _CommandBars { { "Class View Item", new CommandBar() } };
        public readonly SelectedItems SelectedItems = new SelectedItems();
        public readonly Solution Solution = new Solution();
        public object ActiveSolutionProjects = new Project[0];

        public _DTE DTE
        {
            get { return this; }
        }
    }

    public class AddIn
    {
        public string ProgID;
    }

    public class Commands
    {
        internal readonly Dictionary<string, Command> named = new Dictionary<string, Command>();

        /// <summary>
        /// This stub ignores the tooltip, bitmap, context GUIDs and disable flags, whereas Visual
        /// Studio applies them to the command it creates.
        /// </summary>
        public Command AddNamedCommand(AddIn addInInstance, string name, string buttonText, string tooltip, bool msoButton, int bitmap, ref object[] contextUIGUIDs, int disableFlags)
        {
            Command command = new Command { commands = this, Name = addInInstance.ProgID + "." + name, buttonText = buttonText };
            named.Add(command.Name, command);
            return command;
        }

        public Command Item(string name, int id)
        {
            return named[name];
        }
    }

    public class Command
    {
        internal Commands commands;
        internal string buttonText;
        private Action removeControls = delegate { };
        public string Name { get; internal set; }

        /// <summary>
        /// This stub ignores position and always appends the control, unlike an Office command bar,
        /// which inserts it at that place.
        /// </summary>
        public object AddControl(object owner, int position)
        {
            CommandBar bar = (CommandBar)owner;
            CommandBarControl control = new CommandBarControl { Caption = buttonText };
            bar.Controls.Add(control);
            removeControls += () => bar.Controls.Remove(control);
            return control;
        }

        public void Delete()
        {
            commands.named.Remove(Name);
            removeControls();
        }
    }

    public class SelectedItems
    {
        public readonly SelectionContainer SelectionContainer = new SelectionContainer();
    }

    public class SelectionContainer
    {
        public object[] Nodes = new object[0];

        public object Item(int index)
        {
            return Nodes[index - 1];
        }
    }

    public class CodeNamespace
    {
        public readonly string Name;

        public CodeNamespace(string name)
        {
            Name = name;
        }
    }

    public class CodeClass
    {
        public readonly string Name;
        public readonly string FullName;
        public readonly CodeNamespace Namespace;

        public CodeClass(string fullName)
        {
            int dot = fullName.LastIndexOf('.');
            FullName = fullName;
            Name = fullName.Substring(dot + 1);
            Namespace = new CodeNamespace(fullName.Substring(0, dot));
        }
    }

    public class Solution
    {
        public string TemplatePath;

        /// <summary>
        /// This stub ignores projectKind and returns the same TemplatePath for every kind, whereas
        /// Visual Studio returns the item template folder for the given project type.
        /// </summary>
        public string ProjectItemsTemplatePath(string projectKind)
        {
            return TemplatePath;
        }
    }

    public class Project
    {
        public readonly ProjectItems ProjectItems;

        public Project(string folder)
        {
            ProjectItems = new ProjectItems { folder = folder };
        }
    }

    public class ProjectItems
    {
        internal string folder;

        public ProjectItem AddFromFileCopy(string filePath)
        {
            string path = Path.Combine(folder, Path.GetFileName(filePath));
            File.Copy(filePath, path);
            return new ProjectItem(path);
        }
    }

    public class ProjectItem
    {
        internal string path;
        public readonly Properties Properties = new Properties();
        public Document Document;

        internal ProjectItem(string path)
        {
            this.path = path;
            Properties.Add("Filename", new Property { item = this });
        }

        /// <summary>
        /// This stub ignores viewKind, whereas Visual Studio opens the item in the view it names.
        /// </summary>
        public void Open(string viewKind)
        {
            Document = new Document { item = this };
        }

        // The item's file is always on disk, so saving it under its own name has nothing to write.
        public void Save(string fileName)
        {
        }

        public void Delete()
        {
            File.Delete(path);
        }
    }

    public class Properties : Dictionary<string, Property>
    {
        public Property Item(string name)
        {
            return this[name];
        }
    }

    public class Property
    {
        internal ProjectItem item;

        public object Value
        {
            get { return Path.GetFileName(item.path); }
            set
            {
                string path = Path.Combine(Path.GetDirectoryName(item.path), (string)value);
                File.Move(item.path, path);
                item.path = path;
            }
        }
    }

    public class Document
    {
        internal ProjectItem item;

        /// <summary>
        /// This stub ignores findOptions and does a plain ordinal match over the whole file,
        /// whereas Visual Studio applies the vsFindOptions flags passed in.
        /// </summary>
        public bool ReplaceText(string findText, string replaceText, int findOptions)
        {
            string text = File.ReadAllText(item.path);
            if (!text.Contains(findText))
            {
                return false;
            }
            File.WriteAllText(item.path, text.Replace(findText, replaceText));
            return true;
        }
    }
}
