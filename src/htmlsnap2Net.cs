/*
 * Wraps a COM HTML snapshot component for .NET. CHtmlSnapClass is an imported COM class: it has no
 * managed bodies, and the runtime forwards each call to the component by dispatch id.
 * _IHtmlSnapEvents_EventProvider wraps a connection point container passed to its constructor. On
 * the first subscription it finds the connection point for _IHtmlSnapEvents; for each handler it
 * then creates a _IHtmlSnapEvents_SinkHelper, advises it and keeps the returned cookie. Removing
 * the last handler, or calling Dispose, unadvises the sinks and releases the connection point, and
 * the next subscription starts over through Init. Subscription state is guarded by locking on the
 * provider itself, and the enums name integer codes exchanged with the component.
 */
namespace htmlsnap2Net {
  using System;
  using System.Runtime.InteropServices;
  
  
  /// <summary>
  /// ClassInterfaceType.None means no class interface is generated, so COM sees this helper only
  /// through the _IHtmlSnapEvents interface it implements, which is the interface the connection
  /// point's Advise expects for this source.
  /// </summary>
  [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
  public sealed class _IHtmlSnapEvents_SinkHelper : _IHtmlSnapEvents {
    
    /// <summary>
    /// Filled by Advise through its out parameter and later handed to Unadvise to detach exactly
    /// this helper; it stays zero until the helper has been advised.
    /// </summary>
    public int m_dwCookie;
    
    /// <summary>
    /// The provider sets only one of the two delegate fields on any helper it creates; the other
    /// stays null, so a helper made for a progress handler ignores status calls and the reverse.
    /// </summary>
    public _IHtmlSnapEvents_OnProgressEventHandler m_OnProgressDelegate;
    
    public _IHtmlSnapEvents_OnStatusEventHandler m_OnStatusDelegate;
    
    /// <summary>
    /// Each advised helper receives the call separately, so with three progress handlers subscribed
    /// there are three sinks and each handler runs once per notification; a helper made for a
    /// status handler has a null progress delegate and does nothing here.
    /// </summary>
    public void OnProgress(int nPos) {
      if ((this.m_OnProgressDelegate != null)) {
        this.m_OnProgressDelegate(nPos);
        return;
      }
    }
    
    /// <summary>
    /// Forwards the text and code unchanged; nCode arrives as a HTMLSNAPSTATUS, so a value outside
    /// the declared members still comes through as that integer rather than failing.
    /// </summary>
    public void OnStatus(string strStatus, HTMLSNAPSTATUS nCode) {
      if ((this.m_OnStatusDelegate != null)) {
        this.m_OnStatusDelegate(strStatus, nCode);
        return;
      }
    }
    
    /// <summary>
    /// Internal, so only code in this assembly creates helpers; the provider creates one per
    /// subscription and advises it before use.
    /// </summary>
    internal _IHtmlSnapEvents_SinkHelper() {
      this.m_dwCookie = 0;
      this.m_OnProgressDelegate = null;
      this.m_OnStatusDelegate = null;
    }
  }
  
  /// <summary>
  /// Keeps one connection point and one list of helpers, one helper per subscribed handler of
  /// either kind, in subscription order; both fields are null until the first subscription and
  /// again after teardown.
  /// </summary>
  internal sealed class _IHtmlSnapEvents_EventProvider : _IHtmlSnapEvents_Event, System.IDisposable {
    
    /// <summary>
    /// The constructor casts its argument to this type, so an object that does not implement the
    /// container interface makes construction throw InvalidCastException.
    /// </summary>
    private System.Runtime.InteropServices.UCOMIConnectionPointContainer m_ConnectionPointContainer;
    
    /// <summary>
    /// Holds progress and status helpers together; the remove methods test it for null, and its
    /// Count before removal decides when the connection point is released.
    /// </summary>
    private System.Collections.ArrayList m_aEventSinkHelpers;
    
    /// <summary>
    /// Null means no subscription is active; each add method tests this field to decide whether
    /// Init must run first.
    /// </summary>
    private System.Runtime.InteropServices.UCOMIConnectionPoint m_ConnectionPoint;
    
    /// <summary>
    /// Looks up the connection point by the interface id of _IHtmlSnapEvents, writing it straight
    /// into the field, then starts a fresh empty helper list; it runs only while the connection
    /// point is null, under the caller's lock.
    /// </summary>
    private void Init() {
      System.Guid g = typeof(_IHtmlSnapEvents).GUID;
      this.m_ConnectionPointContainer.FindConnectionPoint(ref g, out this.m_ConnectionPoint);
      this.m_aEventSinkHelpers = new System.Collections.ArrayList();
    }
    
    /// <summary>
    /// The lock keeps Init from running twice and keeps list edits from interleaving with removes.
    /// Each call advises a new sink, even for a handler already subscribed, so adding the same
    /// handler twice gives two sinks and two calls per notification.
    /// </summary>
    public void add_OnProgress(_IHtmlSnapEvents_OnProgressEventHandler handler) {
      System.Threading.Monitor.Enter(this);
      try {
        if ((this.m_ConnectionPoint == null)) {
          Init();
        }
        _IHtmlSnapEvents_SinkHelper helper = new _IHtmlSnapEvents_SinkHelper();
        // Advise must succeed before the helper is recorded. If it throws, nothing is added, and
        // the finally block still releases the lock.
        // The cookie is the only way to detach this sink later, so it is stored on the helper.
        this.m_ConnectionPoint.Advise(helper, out helper.m_dwCookie);
        helper.m_OnProgressDelegate = handler;
        this.m_aEventSinkHelpers.Add(helper);
      }
      finally {
        System.Threading.Monitor.Exit(this);
      }
    }
    
    /// <summary>
    /// Scans the helpers in order and compares with Equals, which for delegates means the same
    /// target and method; only the first match is removed, so a handler added twice needs two
    /// removes.
    /// </summary>
    public void remove_OnProgress(_IHtmlSnapEvents_OnProgressEventHandler handler) {
      System.Threading.Monitor.Enter(this);
      try {
        // With no handler left the list is null, and there is nothing to remove.
        if ((this.m_aEventSinkHelpers == null)) {
          return;
        }
        // Count is captured before the loop; this holds up because the loop breaks right after
        // RemoveAt and never reads past the shortened list.
        int count = this.m_aEventSinkHelpers.Count;
        for (int index = 0; (index < count); index = (index + 1)) {
          _IHtmlSnapEvents_SinkHelper helper = ((_IHtmlSnapEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
          if (((helper.m_OnProgressDelegate != null) 
                      && helper.m_OnProgressDelegate.Equals(handler))) {
            // The helper leaves the list before Unadvise is called, so if Unadvise throws, the
            // helper is already gone from the list and the finally block still releases the lock.
            this.m_aEventSinkHelpers.RemoveAt(index);
            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
            // count is the size before removal, so 1 means the removed helper was the last one;
            // with one progress and one status handler the count is 2, and removing the progress
            // handler leaves the connection point in place for the status sink.
            if ((count == 1)) {
              // Releasing and nulling both fields returns the provider to its initial state, so
              // the next add finds a null connection point and calls Init again.
              System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
              this.m_ConnectionPoint = null;
              this.m_aEventSinkHelpers = null;
            }
            break;
          }
        }
      }
      finally {
        System.Threading.Monitor.Exit(this);
      }
    }
    
    /// <summary>
    /// Same steps as add_OnProgress but fills the status delegate; status and progress helpers
    /// share the one list and the one connection point.
    /// </summary>
    public void add_OnStatus(_IHtmlSnapEvents_OnStatusEventHandler handler) {
      System.Threading.Monitor.Enter(this);
      try {
        if ((this.m_ConnectionPoint == null)) {
          Init();
        }
        _IHtmlSnapEvents_SinkHelper helper = new _IHtmlSnapEvents_SinkHelper();
        this.m_ConnectionPoint.Advise(helper, out helper.m_dwCookie);
        helper.m_OnStatusDelegate = handler;
        this.m_aEventSinkHelpers.Add(helper);
      }
      finally {
        System.Threading.Monitor.Exit(this);
      }
    }
    
    /// <summary>
    /// Mirrors remove_OnProgress but matches only on the status delegate, so a progress helper is
    /// never picked here.
    /// </summary>
    public void remove_OnStatus(_IHtmlSnapEvents_OnStatusEventHandler handler) {
      System.Threading.Monitor.Enter(this);
      try {
        if ((this.m_aEventSinkHelpers == null)) {
          return;
        }
        int count = this.m_aEventSinkHelpers.Count;
        for (int index = 0; (index < count); index = (index + 1)) {
          _IHtmlSnapEvents_SinkHelper helper = ((_IHtmlSnapEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
          if (((helper.m_OnStatusDelegate != null) 
                      && helper.m_OnStatusDelegate.Equals(handler))) {
            this.m_aEventSinkHelpers.RemoveAt(index);
            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
            // The count includes helpers of both kinds, so the connection point is released only
            // when no handler of either kind remains.
            if ((count == 1)) {
              System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
              this.m_ConnectionPoint = null;
              this.m_aEventSinkHelpers = null;
            }
            break;
          }
        }
      }
      finally {
        System.Threading.Monitor.Exit(this);
      }
    }
    
    /// <summary>
    /// Does no COM work itself; the connection point is found lazily on the first subscription.
    /// </summary>
    public _IHtmlSnapEvents_EventProvider(object container) {
      this.m_ConnectionPointContainer = ((System.Runtime.InteropServices.UCOMIConnectionPointContainer)(container));
    }
    
    /// <summary>
    /// Explicit interface implementation, so += and -= on a reference typed as
    /// _IHtmlSnapEvents_Event route to add_OnStatus and remove_OnStatus.
    /// </summary>
    event _IHtmlSnapEvents_OnStatusEventHandler _IHtmlSnapEvents_Event.OnStatus {
      add {
        this.add_OnStatus(value);
      }
      remove {
        this.remove_OnStatus(value);
      }
    }
    
    /// <summary>
    /// Same routing for progress handlers through add_OnProgress and remove_OnProgress.
    /// </summary>
    event _IHtmlSnapEvents_OnProgressEventHandler _IHtmlSnapEvents_Event.OnProgress {
      add {
        this.add_OnProgress(value);
      }
      remove {
        this.remove_OnProgress(value);
      }
    }
    
    /// <summary>
    /// Unadvises every sink still held and releases the connection point.
    /// </summary>
    public void Finalize() {
      // Takes the same lock as the subscription methods; when the connection point is already
      // null, because nothing was subscribed, the last handler was removed or teardown already
      // ran, the call does nothing.
      System.Threading.Monitor.Enter(this);
      try {
        if ((this.m_ConnectionPoint != null)) {
          // Unadvise does not touch the list, so the count stays stable through the loop and every
          // stored cookie is visited once.
          for (int index = 0; (index < this.m_aEventSinkHelpers.Count); index = (index + 1)) {
            this.m_ConnectionPoint.Unadvise(((_IHtmlSnapEvents_SinkHelper)(this.m_aEventSinkHelpers[index])).m_dwCookie);
          }
          System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
          this.m_ConnectionPoint = null;
          this.m_aEventSinkHelpers = null;
        }
      }
      finally {
        System.Threading.Monitor.Exit(this);
      }
    }
    
    /// <summary>
    /// Runs the same teardown as Finalize, then asks the garbage collector not to finalize this
    /// object, since its COM references have already been released.
    /// </summary>
    public void Dispose() {
      this.Finalize();
      System.GC.SuppressFinalize(this);
    }
  }
  
  /// <summary>
  /// The source-interface string lists interface names separated by null characters and ends with a
  /// double null. ComImport with the Guid makes the runtime create instances through COM under that
  /// class id, and FCanCreate marks the class as creatable.
  /// </summary>
  [System.Runtime.InteropServices.ComSourceInterfacesAttribute("htmlsnap2Net._IHtmlSnapEvents\0\0")]
  [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
  [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
  [System.Runtime.InteropServices.GuidAttribute("ADF55FB4-E4A0-47C8-A7B4-89C7328A9AB5")]
  [System.Runtime.InteropServices.ComImportAttribute()]
  public class CHtmlSnapClass : IHtmlSnap, CHtmlSnap, _IHtmlSnapEvents_Event {
    
    /// <summary>
    /// The event accessors are extern and supplied by the runtime, which connects handlers to the
    /// component's source interface.
    /// </summary>
    [method: System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    public virtual extern event _IHtmlSnapEvents_OnStatusEventHandler OnStatus;
    
    [method: System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    public virtual extern event _IHtmlSnapEvents_OnProgressEventHandler OnProgress;
    
    /// <summary>
    /// Like every extern method below, the body is provided by the runtime, which forwards the call
    /// to the COM object. The DispId identifies the member for dispatch calls and must match the
    /// component, and BStr marshalling converts each .NET string to a COM BSTR.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    [System.Runtime.InteropServices.DispIdAttribute(1)]
    public virtual extern void SnapUrl([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strUrl, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strPicFile);
    
    /// <summary>
    /// The width, height and ratio flag are passed as plain 32-bit integers, unchanged by
    /// marshalling.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    [System.Runtime.InteropServices.DispIdAttribute(2)]
    public virtual extern void GetThumbnailImage([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strInputFile, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strOutputFile, [System.Runtime.InteropServices.InAttribute()] int cx, [System.Runtime.InteropServices.InAttribute()] int cy, [System.Runtime.InteropServices.InAttribute()] int bRemainRatio);
    
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    [System.Runtime.InteropServices.DispIdAttribute(3)]
    public virtual extern void SetCode([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strCode);
    
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    [System.Runtime.InteropServices.DispIdAttribute(4)]
    public virtual extern void SetAsync([System.Runtime.InteropServices.InAttribute()] int bAsync);
    
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    [System.Runtime.InteropServices.DispIdAttribute(5)]
    public virtual extern void SetTimeOut([System.Runtime.InteropServices.InAttribute()] int nTimeOut);
    
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    [System.Runtime.InteropServices.DispIdAttribute(6)]
    public virtual extern void SetDelayTime([System.Runtime.InteropServices.InAttribute()] int nDelayTime);
    
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    [System.Runtime.InteropServices.DispIdAttribute(7)]
    public virtual extern void WaitUntilDone([System.Runtime.InteropServices.InAttribute()] int nTimeOut);
    
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    [System.Runtime.InteropServices.DispIdAttribute(8)]
    public virtual extern void EnableActiveX([System.Runtime.InteropServices.InAttribute()] int bVal);
    
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    [System.Runtime.InteropServices.DispIdAttribute(9)]
    public virtual extern void EnableJava([System.Runtime.InteropServices.InAttribute()] int bVal);
    
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    [System.Runtime.InteropServices.DispIdAttribute(10)]
    public virtual extern void EnableScript([System.Runtime.InteropServices.InAttribute()] int bVal);
    
    /// <summary>
    /// A return marshalled as UnmanagedType.Struct is a VARIANT converted to a .NET object, so
    /// callers must check the runtime type of the result before casting it.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    [System.Runtime.InteropServices.DispIdAttribute(11)]
    public virtual extern object GetLinks();
    
    /// <summary>
    /// The BSTR result comes back as a .NET string.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    [System.Runtime.InteropServices.DispIdAttribute(12)]
    public virtual extern string GetTitle();
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    [System.Runtime.InteropServices.DispIdAttribute(13)]
    public virtual extern string GetSource();
    
    /// <summary>
    /// Takes a BSTR argument and returns a plain integer.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    [System.Runtime.InteropServices.DispIdAttribute(14)]
    public virtual extern int GetPageRank([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strUrl);
    
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    [System.Runtime.InteropServices.DispIdAttribute(15)]
    public virtual extern void SetSnapDimension([System.Runtime.InteropServices.InAttribute()] int cx, [System.Runtime.InteropServices.InAttribute()] int cy);
    
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    [System.Runtime.InteropServices.DispIdAttribute(16)]
    public virtual extern void SetJPEGQuality([System.Runtime.InteropServices.InAttribute()] int nQuality);
    
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    [System.Runtime.InteropServices.DispIdAttribute(17)]
    public virtual extern void SnapHtmlString([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strHtml, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strPicFile);
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    [System.Runtime.InteropServices.DispIdAttribute(18)]
    public virtual extern object GetFrames();
    
    /// <summary>
    /// The result is a bare integer; any meaning it has comes from the component, not from this
    /// wrapper.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    [System.Runtime.InteropServices.DispIdAttribute(19)]
    public virtual extern int GetBitmapHandle();
    
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    [System.Runtime.InteropServices.DispIdAttribute(21)]
    public virtual extern int GetImageWidth();
    
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    [System.Runtime.InteropServices.DispIdAttribute(22)]
    public virtual extern int GetImageHeight();
    
    /// <summary>
    /// The four rectangle values are sent as separate integers in the order x, y, w, h.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    [System.Runtime.InteropServices.DispIdAttribute(23)]
    public virtual extern void SetClipRect([System.Runtime.InteropServices.InAttribute()] int x, [System.Runtime.InteropServices.InAttribute()] int y, [System.Runtime.InteropServices.InAttribute()] int w, [System.Runtime.InteropServices.InAttribute()] int h);
    
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    [System.Runtime.InteropServices.DispIdAttribute(24)]
    public virtual extern void SaveImage([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strPicFile);
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    [System.Runtime.InteropServices.DispIdAttribute(25)]
    public virtual extern string GetText();
    
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    [System.Runtime.InteropServices.DispIdAttribute(26)]
    public virtual extern void SetPostData([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strData);
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    [System.Runtime.InteropServices.DispIdAttribute(27)]
    public virtual extern string GetCookie();
    
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    [System.Runtime.InteropServices.DispIdAttribute(28)]
    public virtual extern void SetCookie([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strUrl, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strCookieName, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strCookieValue);
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    [System.Runtime.InteropServices.DispIdAttribute(29)]
    public virtual extern string GetCookie2([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strUrl);
    
    /// <summary>
    /// An IDispatch return becomes a runtime callable wrapper, so callers reach its members by late
    /// binding or by casting to a matching interface.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    [System.Runtime.InteropServices.DispIdAttribute(30)]
    public virtual extern object GetHtmlDocument();
    
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    [System.Runtime.InteropServices.DispIdAttribute(31)]
    public virtual extern void ReSnap();
    
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    [System.Runtime.InteropServices.DispIdAttribute(32)]
    public virtual extern void EnableSnapDimensionAsImageSize([System.Runtime.InteropServices.InAttribute()] int bVal);
    
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    [System.Runtime.InteropServices.DispIdAttribute(33)]
    public virtual extern void MakeGrayImage([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strInputFile, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strOutputFile, [System.Runtime.InteropServices.InAttribute()] int bGrayOrBW);
    
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    [System.Runtime.InteropServices.DispIdAttribute(34)]
    public virtual extern void Clear();
    
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    [System.Runtime.InteropServices.DispIdAttribute(35)]
    public virtual extern int GetErrorCode();
    
    /// <summary>
    /// The enum is marshalled as its underlying int, so HTMLSNAPTIFFCOMPRESSION values must match
    /// the integers the component expects.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    [System.Runtime.InteropServices.DispIdAttribute(36)]
    public virtual extern void SetTIFFEncoder([System.Runtime.InteropServices.InAttribute()] HTMLSNAPTIFFCOMPRESSION nCompression);
    
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    [System.Runtime.InteropServices.DispIdAttribute(37)]
    public virtual extern void SetThreshold([System.Runtime.InteropServices.InAttribute()] int nThreshold);
    
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    [System.Runtime.InteropServices.DispIdAttribute(38)]
    public virtual extern void ReduceColor([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strInputFile, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strOutputFile, [System.Runtime.InteropServices.InAttribute()] int nMaxColor);
    
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    [System.Runtime.InteropServices.DispIdAttribute(39)]
    public virtual extern void SetForceSnap([System.Runtime.InteropServices.InAttribute()] int bForceSnap);
    
    /// <summary>
    /// Passes a HTMLSNAPDITHER as its underlying integer, in the same way SetTIFFEncoder passes its
    /// enum.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    [System.Runtime.InteropServices.DispIdAttribute(40)]
    public virtual extern void SetDither([System.Runtime.InteropServices.InAttribute()] HTMLSNAPDITHER nDither);
    
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    [System.Runtime.InteropServices.DispIdAttribute(41)]
    public virtual extern void SaveWebPageToMHT([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strUrl, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strMHT);
    
    /// <summary>
    /// The zoom ratio is passed as an 8-byte double.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    [System.Runtime.InteropServices.DispIdAttribute(42)]
    public virtual extern void SetZoom([System.Runtime.InteropServices.InAttribute()] double fZoomRatio);
    
    /// <summary>
    /// Returns a VARIANT turned into an object, like GetLinks; its runtime type has to be checked
    /// before use.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    [System.Runtime.InteropServices.DispIdAttribute(43)]
    public virtual extern object GetImageBytes([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strFormat);
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    [System.Runtime.InteropServices.DispIdAttribute(44)]
    public virtual extern object GetThumbImageBytes([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strFormat, [System.Runtime.InteropServices.InAttribute()] int cx, [System.Runtime.InteropServices.InAttribute()] int cy, [System.Runtime.InteropServices.InAttribute()] int bRemainRatio);
    
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    [System.Runtime.InteropServices.DispIdAttribute(45)]
    public virtual extern object GetFramesEx();
    
    /// <summary>
    /// The frame index goes in as an integer, and the frame document comes back as an IDispatch
    /// wrapper.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    [System.Runtime.InteropServices.DispIdAttribute(46)]
    public virtual extern object GetFrameHtmlDocument([System.Runtime.InteropServices.InAttribute()] int iFrame);
    
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    [System.Runtime.InteropServices.DispIdAttribute(47)]
    public virtual extern void SetDPI([System.Runtime.InteropServices.InAttribute()] int x, [System.Runtime.InteropServices.InAttribute()] int y);
    
    /// <summary>
    /// All three credential values are marshalled as BSTRs in the order user, domain, password.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    [System.Runtime.InteropServices.DispIdAttribute(48)]
    public virtual extern void SetLogonUser([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strUser, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strDomain, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strPasswd);
  }
  
  /// <summary>
  /// Values reach the component as integers through SetTIFFEncoder, so renumbering a member changes
  /// what the component receives.
  /// </summary>
  public enum HTMLSNAPTIFFCOMPRESSION {
    
    TIFF_LZW = 0,
    
    TIFF_CCITT3 = 1,
    
    TIFF_CCITT4 = 2,
    
    TIFF_RLE = 3,
    
    TIFF_NONE = 4,
  }
  
  /// <summary>
  /// Used by SetDither and passed as its integer value; the explicit numbers fix that mapping.
  /// </summary>
  public enum HTMLSNAPDITHER {
    
    DITHER_NONE = 0,
    
    DITHER_FLOYD = 1,
    
    DITHER_ORDERED = 2,
  }
  
  /// <summary>
  /// Delivered with every OnStatus call. The explicit values, not the declared order, decide the
  /// mapping: ERR_FINISH is listed first but is 1. An unlisted code such as -5 still arrives cast
  /// to this enum without error, and its ToString gives "-5".
  /// </summary>
  public enum HTMLSNAPSTATUS {
    
    ERR_FINISH = 1,
    
    ERR_NONE = 0,
    
    ERR_SNAPHTML = -1,
    
    ERR_SAVEFILE = -2,
    
    ERR_NAVIGATE = -3,
    
    ERR_TIMEOUT = -4,
  }
}
