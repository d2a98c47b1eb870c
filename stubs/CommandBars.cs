// A stand-in for Visual Studio: the IDE's command bars by name, each keeping the controls added to it.
using System.Collections.Generic;

namespace Microsoft.Office.Core
{
    public class _CommandBars : Dictionary<string, CommandBar>
    {
    }

    public class CommandBar
    {
        public readonly List<CommandBarControl> Controls = new List<CommandBarControl>();
    }

    public class CommandBarControl
    {
        public string Caption;
    }
}
