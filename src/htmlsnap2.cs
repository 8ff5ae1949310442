/*
 * Declares the managed interop surface for a native COM component whose methods take URLs, HTML
 * strings, image file paths, sizes and flags. No member here has a managed body: every IHtmlSnap
 * method is InternalCall, so the runtime forwards each call to the native object, marshaling
 * strings as BSTRs and object results as VARIANTs or IDispatch. CHtmlSnap joins IHtmlSnap with the
 * event interface, so `new CHtmlSnap()` returns one object that carries both the methods and the
 * OnStatus/OnProgress events. Those events originate in the native _IHtmlSnapEvents dispinterface
 * and reach managed handlers through the two delegate types at the end.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace htmlsnap2Net {
    /// <summary>
    /// This is a dual interface: early-bound calls go through vtable slots in declaration order
    /// after the IDispatch methods. Members must therefore not be reordered, added or removed
    /// unless the native type library matches, while late-bound callers go by each DispId instead.
    /// </summary>
    [Guid("7EFF9499-6361-4B45-8BAC-41BBABF5CA54")]
    [TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
    [ComImport]
    public interface IHtmlSnap {
        /// <summary>
        /// DispId values are the dispatch numbers of the native methods. They run from 1 to 19 and
        /// then resume at 21, so keep each number exactly as declared rather than renumbering.
        /// </summary>
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SnapUrl([In][MarshalAs(UnmanagedType.BStr)] string strUrl, [In][MarshalAs(UnmanagedType.BStr)] string strPicFile);

        /// <summary>
        /// cx, cy and the flag bRemainRatio all cross as 32-bit ints, not bools, so callers pass an
        /// integer such as 1 and the marshaler sends it unchanged.
        /// </summary>
        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetThumbnailImage([In][MarshalAs(UnmanagedType.BStr)] string strInputFile, [In][MarshalAs(UnmanagedType.BStr)] string strOutputFile, [In] int cx, [In] int cy, [In] int bRemainRatio);

        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetCode([In][MarshalAs(UnmanagedType.BStr)] string strCode);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(4)]
        void SetAsync([In] int bAsync);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(5)]
        void SetTimeOut([In] int nTimeOut);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(6)]
        void SetDelayTime([In] int nDelayTime);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(7)]
        void WaitUntilDone([In] int nTimeOut);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(8)]
        void EnableActiveX([In] int bVal);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(9)]
        void EnableJava([In] int bVal);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(10)]
        void EnableScript([In] int bVal);

        /// <summary>
        /// UnmanagedType.Struct marshals the result as a VARIANT, and the marshaler converts its
        /// contents to a managed object. Callers must cast the result to whatever type it actually
        /// holds.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(11)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetLinks();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(12)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetTitle();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [DispId(13)]
        string GetSource();

        [DispId(14)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int GetPageRank([In][MarshalAs(UnmanagedType.BStr)] string strUrl);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(15)]
        void SetSnapDimension([In] int cx, [In] int cy);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(16)]
        void SetJPEGQuality([In] int nQuality);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(17)]
        void SnapHtmlString([In][MarshalAs(UnmanagedType.BStr)] string strHtml, [In][MarshalAs(UnmanagedType.BStr)] string strPicFile);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        [DispId(18)]
        object GetFrames();

        /// <summary>
        /// The bitmap handle comes back as a plain 32-bit int rather than an IntPtr, exactly as the
        /// native method returns it.
        /// </summary>
        [DispId(19)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int GetBitmapHandle();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(21)]
        int GetImageWidth();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(22)]
        int GetImageHeight();

        [DispId(23)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetClipRect([In] int x, [In] int y, [In] int w, [In] int h);

        [DispId(24)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SaveImage([In][MarshalAs(UnmanagedType.BStr)] string strPicFile);

        [DispId(25)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetText();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(26)]
        void SetPostData([In][MarshalAs(UnmanagedType.BStr)] string strData);

        [DispId(27)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetCookie();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(28)]
        void SetCookie([In][MarshalAs(UnmanagedType.BStr)] string strUrl, [In][MarshalAs(UnmanagedType.BStr)] string strCookieName, [In][MarshalAs(UnmanagedType.BStr)] string strCookieValue);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [DispId(29)]
        string GetCookie2([In][MarshalAs(UnmanagedType.BStr)] string strUrl);

        /// <summary>
        /// The IDispatch return arrives as a runtime callable wrapper, so callers reach its members
        /// through late binding such as dynamic or reflection.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [DispId(30)]
        object GetHtmlDocument();

        [DispId(31)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ReSnap();

        [DispId(32)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void EnableSnapDimensionAsImageSize([In] int bVal);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(33)]
        void MakeGrayImage([In][MarshalAs(UnmanagedType.BStr)] string strInputFile, [In][MarshalAs(UnmanagedType.BStr)] string strOutputFile, [In] int bGrayOrBW);

        [DispId(34)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Clear();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(35)]
        int GetErrorCode();

        /// <summary>
        /// HTMLSNAPTIFFCOMPRESSION is passed by value, so it crosses as its underlying integer
        /// value.
        /// </summary>
        [DispId(36)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetTIFFEncoder([In] HTMLSNAPTIFFCOMPRESSION nCompression);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(37)]
        void SetThreshold([In] int nThreshold);

        [DispId(38)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ReduceColor([In][MarshalAs(UnmanagedType.BStr)] string strInputFile, [In][MarshalAs(UnmanagedType.BStr)] string strOutputFile, [In] int nMaxColor);

        [DispId(39)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetForceSnap([In] int bForceSnap);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(40)]
        void SetDither([In] HTMLSNAPDITHER nDither);

        [DispId(41)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SaveWebPageToMHT([In][MarshalAs(UnmanagedType.BStr)] string strUrl, [In][MarshalAs(UnmanagedType.BStr)] string strMHT);

        /// <summary>
        /// The zoom ratio crosses as an 8-byte double, the only floating-point parameter in this
        /// interface.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(42)]
        void SetZoom([In] double fZoomRatio);

        /// <summary>
        /// This uses the same VARIANT return as GetLinks. The format string goes across as a BSTR
        /// and is interpreted only on the native side.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(43)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetImageBytes([In][MarshalAs(UnmanagedType.BStr)] string strFormat);

        [DispId(44)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetThumbImageBytes([In][MarshalAs(UnmanagedType.BStr)] string strFormat, [In] int cx, [In] int cy, [In] int bRemainRatio);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(45)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetFramesEx();

        [DispId(46)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object GetFrameHtmlDocument([In] int iFrame);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(47)]
        void SetDPI([In] int x, [In] int y);

        [DispId(48)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetLogonUser([In][MarshalAs(UnmanagedType.BStr)] string strUser, [In][MarshalAs(UnmanagedType.BStr)] string strDomain, [In][MarshalAs(UnmanagedType.BStr)] string strPasswd);
    }

    /// <summary>
    /// The coclass interface: `new CHtmlSnap()` creates CHtmlSnapClass through COM activation.
    /// </summary>
    [Guid("7EFF9499-6361-4B45-8BAC-41BBABF5CA54")]
    [CoClass(typeof(CHtmlSnapClass))]
    [ComImport]
    public interface CHtmlSnap : IHtmlSnap, _IHtmlSnapEvents_Event {
    }

    /// <summary>
    /// The managed events of _IHtmlSnapEvents, wired to the native source by the event provider.
    /// </summary>
    [ComEventInterface(typeof(_IHtmlSnapEvents), typeof(_IHtmlSnapEvents_EventProvider))]
    [ComVisible(false)]
    public interface _IHtmlSnapEvents_Event {
        /// <summary>
        /// Handlers receive the same two arguments the native source passes to
        /// _IHtmlSnapEvents.OnStatus (DispId 1): a status string and an HTMLSNAPSTATUS code.
        /// </summary>
        event _IHtmlSnapEvents_OnStatusEventHandler OnStatus;

        /// <summary>
        /// Handlers receive the single int position sent with _IHtmlSnapEvents.OnProgress (DispId
        /// 2).
        /// </summary>
        event _IHtmlSnapEvents_OnProgressEventHandler OnProgress;
    }

    /// <summary>
    /// This is the outgoing dispinterface. With InterfaceIsIDispatch, calls arrive through
    /// IDispatch.Invoke keyed by DispId, so the DispIds here, not member order, must match the
    /// native side.
    /// </summary>
    [Guid("91B46E87-4CBE-4C1D-BEAC-51342BE2B2E1")]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _IHtmlSnapEvents {
        /// <summary>
        /// The status text arrives as a BSTR and the code as the HTMLSNAPSTATUS enum's underlying
        /// integer.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        void OnStatus([In][MarshalAs(UnmanagedType.BStr)] string strStatus, [In] HTMLSNAPSTATUS nCode);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        void OnProgress([In] int nPos);
    }

    /// <summary>
    /// The parameter list must stay identical to OnProgress in _IHtmlSnapEvents, because the
    /// OnProgress event above is typed by this delegate.
    /// </summary>
    [ComVisible(false)]
    public delegate void _IHtmlSnapEvents_OnProgressEventHandler([In] int nPos);

    /// <summary>
    /// ComVisible(false) keeps these managed-only delegate types out of anything
    /// exported back to COM.
    /// </summary>
    [ComVisible(false)]
    public delegate void _IHtmlSnapEvents_OnStatusEventHandler([In][MarshalAs(UnmanagedType.BStr)] string strStatus, [In] HTMLSNAPSTATUS nCode);
}
