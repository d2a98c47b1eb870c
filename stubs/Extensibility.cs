// A stand-in for Visual Studio: the add-in interface that the IDE calls when it loads an add-in.
using System;

namespace Extensibility
{
    public enum ext_ConnectMode { ext_cm_Startup, ext_cm_UISetup }

    public enum ext_DisconnectMode { }

    public interface IDTExtensibility2
    {
        void OnConnection(object application, ext_ConnectMode connectMode, object addInInst, ref Array custom);
        void OnDisconnection(ext_DisconnectMode disconnectMode, ref Array custom);
        void OnAddInsUpdate(ref Array custom);
        void OnStartupComplete(ref Array custom);
        void OnBeginShutdown(ref Array custom);
    }
}
