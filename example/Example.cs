using System;
using System.Runtime.InteropServices;
using htmlsnap2Net;

// Example <url-or-path> <image-file>: snaps the page into the file and prints the events as they come.
class Example {
  static int Main(string[] args) {
    if (args.Length != 2) {
      Console.Error.WriteLine("usage: Example <url-or-path> <image-file>");
      return 2;
    }
    CHtmlSnap snap = new CHtmlSnap();
    // The step that .NET Framework's runtime does itself and Mono does not: create the event provider.
    ComEventInterfaceAttribute attr = (ComEventInterfaceAttribute)Attribute.GetCustomAttribute(typeof(_IHtmlSnapEvents_Event), typeof(ComEventInterfaceAttribute));
    _IHtmlSnapEvents_Event events = (_IHtmlSnapEvents_Event)Activator.CreateInstance(attr.EventProvider, snap);
    events.OnProgress += pos => Console.WriteLine("OnProgress " + pos);
    events.OnStatus += (status, code) => Console.WriteLine("OnStatus " + code + ": " + status);
    snap.SnapUrl(args[0], args[1]);
    snap.WaitUntilDone(30000);
    int error = snap.GetErrorCode();
    Console.WriteLine("error code " + error);
    ((IDisposable)events).Dispose();
    return error == (int)HTMLSNAPSTATUS.ERR_NONE ? 0 : 1;
  }
}
