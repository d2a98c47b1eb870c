using System;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using Extensibility;
using EnvDTE;
using Microsoft.Office.Core;
using System.Windows.Forms;

namespace CollectionBuilderAddin
{
    /// <summary>The object for implementing an Add-in.</summary>
    /// <seealso class='IDTExtensibility2' />
    [GuidAttribute("74E38C80-F277-411A-B060-FA65D14C5A42"), ProgId("CollectionBuilderAddin.Connect")]
    public class Connect : Object, Extensibility.IDTExtensibility2, IDTCommandTarget
    {
        private EnvDTE._DTE applicationObject;
		private EnvDTE.AddIn addInInstance;
        CommandBarControl _commandBarControl = null;
        AddIn _addInInstance = null;
        EnvDTE._dispSelectionEvents_Event ee = null;

        /// <summary>Implements the constructor for the Add-in object.</summary>
        public Connect()
		{
        }
        AddIn AddinInstance
        {
            get
            {
                return _addInInstance;
            }
        }

        /// <summary>Implements the OnConnection method of the IDTExtensibility2 interface. Receives notification that the Add-in is being loaded.</summary>
        /// <param term='application'>Root object of the host application.</param>
        /// <param term='connectMode'>Describes how the Add-in is being loaded.</param>
        /// <param term='addInInst'>Object representing this Add-in.</param>
        /// <seealso class='IDTExtensibility2' />
        public void OnConnection(object application, Extensibility.ext_ConnectMode connectMode, object addInInst, ref System.Array custom)
		{
			applicationObject = (EnvDTE._DTE)application;
			addInInstance = (EnvDTE.AddIn)addInInst;
            _addInInstance = addInInstance;
            if (connectMode == ext_ConnectMode.ext_cm_UISetup)
				{
					object []contextGUIDS = new object[] { };
					Commands commands = applicationObject.Commands;
					_CommandBars commandBars = applicationObject.CommandBars;				
					try
					{
						Command cmd = null;
						// Any earlier registration of the command is deleted first, so repeated UI
						// setup re-creates it instead of failing on a duplicate name.
						if (HasCommand("CollectionBuilderAddin.Connect.CollectionCommand", out cmd))
						{
							cmd.Delete();
						}
						// The command is registered as supported and enabled, with no context
						// GUIDs; its real visibility is decided later in QueryStatus.
						Command command = commands.AddNamedCommand(addInInstance, "CollectionCommand", "Create Collection", "Adds a collection based on a type", true, 137, ref contextGUIDS, (int)vsCommandStatus.vsCommandStatusSupported+(int)vsCommandStatus.vsCommandStatusEnabled);

						// Placing the control on the Class View item menu is what ties the command
						// to a class selected in Class View.
						CommandBar cmdBarTmp = commandBars["Class View Item"];
						_commandBarControl=(CommandBarControl)command.AddControl(cmdBarTmp, (int)vsCommandStyle.vsCommandStyleText);
                    }
					catch(System.Exception ex)
					{
						System.Windows.Forms.MessageBox.Show(ex.Message);
					}	
				}
			}

        /// <summary>Implements the OnDisconnection method of the IDTExtensibility2 interface. Receives notification that the Add-in is being unloaded.</summary>
        /// <param term='disconnectMode'>Describes how the Add-in is being unloaded.</param>
        /// <param term='custom'>Array of parameters that are host application specific.</param>
        /// <seealso class='IDTExtensibility2' />
        public void OnDisconnection(Extensibility.ext_DisconnectMode disconnectMode, ref System.Array custom)
        {
        }

        /// <summary>Implements the OnAddInsUpdate method of the IDTExtensibility2 interface. Receives notification when the collection of Add-ins has changed.</summary>
        /// <param term='custom'>Array of parameters that are host application specific.</param>
        /// <seealso class='IDTExtensibility2' />		
        public void OnAddInsUpdate(ref System.Array custom)
        {
        }

        /// <summary>Implements the OnStartupComplete method of the IDTExtensibility2 interface. Receives notification that the host application has completed loading.</summary>
        /// <param term='custom'>Array of parameters that are host application specific.</param>
        /// <seealso class='IDTExtensibility2' />
        public void OnStartupComplete(ref System.Array custom)
        {
        }

        /// <summary>Implements the OnBeginShutdown method of the IDTExtensibility2 interface. Receives notification that the host application is being unloaded.</summary>
        /// <param term='custom'>Array of parameters that are host application specific.</param>
        /// <seealso class='IDTExtensibility2' />
        public void OnBeginShutdown(ref System.Array custom)
        {
        }

        public EnvDTE._DTE VSNET
        {
            get
            {
                return applicationObject.DTE;
            }
        }

        /// <summary>Implements the QueryStatus method of the IDTCommandTarget interface. This is called when the command's availability is updated</summary>
        /// <param term='commandName'>The name of the command to determine state for.</param>
        /// <param term='neededText'>Text that is needed for the command.</param>
        /// <param term='status'>The state of the command in the user interface.</param>
        /// <param term='commandText'>Text requested by the neededText parameter.</param>
        /// <seealso class='Exec' />
        public void QueryStatus(string commandName, EnvDTE.vsCommandStatusTextWanted neededText, ref EnvDTE.vsCommandStatus status, ref object commandText)
		{
			// Status is set only when no text is requested; text queries leave the status
			// untouched.
			if(neededText == EnvDTE.vsCommandStatusTextWanted.vsCommandStatusTextWantedNone)
			{
                if (commandName == "CollectionBuilderAddin.Connect.CollectionCommand")
                {
                    
                    object tmpObj = VSNET.SelectedItems.SelectionContainer.Item(1);
                    if (tmpObj is CodeClass)
                    {
                        status = vsCommandStatus.vsCommandStatusEnabled|vsCommandStatus.vsCommandStatusSupported;
                    }
                    else
                    {
                        // Any selection that is not a class hides the command rather than
                        // disabling it.
                        status = vsCommandStatus.vsCommandStatusInvisible;
                    }
                }
			}
		}

        /// <summary>
        /// Returns false and a null command when the lookup throws, which is how a missing command
        /// is detected.
        /// </summary>
        public bool HasCommand(string commName, out Command command)
        {
            try
            {
                EnvDTE.Commands comms=applicationObject.Commands;
                command = comms.Item(commName, -1);
                return true;
            }
            catch (System.Exception)
            { }
            command = null;
            return false;
        }

        /// <summary>Implements the Exec method of the IDTCommandTarget interface. This is called when the command is invoked.</summary>
        /// <param term='commandName'>The name of the command to execute.</param>
        /// <param term='executeOption'>Describes how the command should be run.</param>
        /// <param term='varIn'>Parameters passed from the caller to the command handler.</param>
        /// <param term='varOut'>Parameters passed from the command handler to the caller.</param>
        /// <param term='handled'>Informs the caller if the command was handled or not.</param>
        /// <seealso class='Exec' />
        public void Exec(string commandName, EnvDTE.vsCommandExecOption executeOption, ref object varIn, ref object varOut, ref bool handled)
		{
			handled = false;
			// Only the default execute option runs the command; other options leave handled false.
			if(executeOption == vsCommandExecOption.vsCommandExecOptionDoDefault)
			{
				if(commandName == "CollectionBuilderAddin.Connect.CollectionCommand")
				{
                    AddCollection();
					handled = true;
					return;
				}
			}
		}
        private void AddCollection()
        {
            // Both this and QueryStatus read item 1 of the selection container; the command is
            // only shown when that item is a CodeClass, so the cast relies on QueryStatus having
            // run for the same selection.
            CodeClass cc = (CodeClass)VSNET.SelectedItems.SelectionContainer.Item(1);
            // Only the first active solution project receives the files; with no active project
            // GetValue(0) throws before any template is added.
            Project proj = (Project)((Array)VSNET.ActiveSolutionProjects).GetValue(0);
            string coll_template=applicationObject.Solution.ProjectItemsTemplatePath("{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}")+@"\MyTypeCollection.cs";
            string wevt_template=applicationObject.Solution.ProjectItemsTemplatePath("{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}")+@"\CollectionWithEvents.cs";
            EnvDTE.ProjectItem item;
            try
            {
                item = proj.ProjectItems.AddFromFileCopy(wevt_template);
                item.Open("{7651A701-06E5-11D1-8EBD-00A0C90F26EA}");
                item.Save("");
                // Placeholders are replaced only after Open and Save, since Document is available
                // only once the item is open. A class in namespace Shop gives "Shop.Collections".
                item.Document.ReplaceText("#namespace#", cc.Namespace.Name + ".Collections", (int)vsFindOptions.vsFindOptionsNone);
            }
            catch (System.Exception) { }
            EnvDTE.ProjectItem item2 = null;
            try
            {
                item2 = proj.ProjectItems.AddFromFileCopy(coll_template);
                // Renaming to the class name plus "Collection.cs" must happen before Open, so the
                // editor opens the renamed file. A class named Order gives OrderCollection.cs.
                item2.Properties.Item("Filename").Value = cc.Name + "Collection.cs";
                item2.Open("{7651A701-06E5-11D1-8EBD-00A0C90F26EA}");
                item2.Save("");
                item2.Document.ReplaceText("#namespace#", cc.Namespace.Name + ".Collections", (int)vsFindOptions.vsFindOptionsNone);
                item2.Document.ReplaceText("#myTypeCollection#", cc.Name + "Collection", (int)vsFindOptions.vsFindOptionsNone);
                item2.Document.ReplaceText("#myType#", cc.FullName, (int)vsFindOptions.vsFindOptionsNone);
            }
            catch (System.Exception ex)
            {
                if (item2 != null)
                {
                    item2.Delete();
                }
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }
	}
}
