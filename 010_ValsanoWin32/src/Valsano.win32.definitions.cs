/*
 * Declares managed views of the standard OLE in-place window, embedded object, structured storage
 * and view-drawing COM interfaces so managed code can call native objects through them. Every
 * method keeps PreserveSig and returns ComHelper.HRESULT, so failures arrive as return values the
 * caller must check rather than as exceptions. Because the interfaces are IUnknown-based, the
 * runtime builds each call table purely from declaration order, and derived interfaces restate
 * their base methods first so their slots line up with the native layout.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Valsano.Win32
{
/// <summary>
/// The Guid is the interface ID the runtime uses when it queries a COM object for this interface,
/// so it must match the native interface exactly; ComVisible(false) keeps the declaration from
/// being exposed to COM by this assembly.
/// </summary>
[ComVisible(false), ComImport, Guid("00000114-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)] 
public interface IOleWindow
{ 
    /// <summary>
    /// The window handle comes back as a raw IntPtr, so wrapping or checking it is up to the
    /// caller.
    /// </summary>
    [PreserveSig] 
    ComHelper.HRESULT GetWindow(out IntPtr phwnd); 
    
    [PreserveSig] 
    ComHelper.HRESULT ContextSensitiveHelp([MarshalAs(UnmanagedType.Bool)] bool fEnterMode);
}

[ComVisible(false), ComImport, Guid("00000115-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)] 
public interface IOleInPlaceUIWindow : IOleWindow
{ 
    /// <summary>
    /// GetWindow and ContextSensitiveHelp are redeclared with new because the runtime does not lay
    /// out inherited members for IUnknown interfaces; removing or reordering them would shift every
    /// later method onto the wrong native slot.
    /// </summary>
    [PreserveSig]
    new ComHelper.HRESULT GetWindow(out IntPtr phwnd); 
    
    [PreserveSig]
    new ComHelper.HRESULT ContextSensitiveHelp([MarshalAs(UnmanagedType.Bool)] bool fEnterMode);
    
    /// <summary>
    /// Methods from here on occupy the slots after the two inherited ones, so their order must
    /// follow the native interface.
    /// </summary>
    [PreserveSig] 
    ComHelper.HRESULT GetBorder([Out] ComHelper.RECT lprectBorder);
    
    [PreserveSig] 
    ComHelper.HRESULT RequestBorderSpace(BORDERWIDTHS pborderwidths);
    
    [PreserveSig] 
    ComHelper.HRESULT SetBorderSpace(BORDERWIDTHS pborderwidths);
    
    /// <summary>
    /// The object name is marshalled as a null-terminated UTF-16 string.
    /// </summary>
    [PreserveSig] 
    ComHelper.HRESULT SetActiveObject(IOleInPlaceActiveObject pActiveObject, [MarshalAs(UnmanagedType.LPWStr)] string pszObjName);
} 

/// <summary>
/// Members are listed in native slot order; inserting, removing or sorting them would make calls
/// land on different native methods.
/// </summary>
[ComVisible(false), ComImport, Guid("00000112-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
public interface IOleObject
{
    [PreserveSig]
    ComHelper.HRESULT SetClientSite(IOleClientSite pClientSite);
    [PreserveSig]
    ComHelper.HRESULT GetClientSite(out IOleClientSite ppClientSite);
    [PreserveSig]
    ComHelper.HRESULT SetHostNames([MarshalAs(UnmanagedType.LPWStr)] string szContainerApp, [MarshalAs(UnmanagedType.LPWStr)] string szContainerObj);
    [PreserveSig]
    ComHelper.HRESULT Close(OLECLOSE dwSaveOption);
    [PreserveSig]
    ComHelper.HRESULT SetMoniker(OLEWHICHMK dwWhichMoniker, System.Runtime.InteropServices.ComTypes.IMoniker pmk);
    [PreserveSig]
    ComHelper.HRESULT GetMoniker(OLEGETMONIKER dwAssign, OLEWHICHMK dwWhichMoniker, out System.Runtime.InteropServices.ComTypes.IMoniker pmk);
    [PreserveSig]
    ComHelper.HRESULT InitFromData(IDataObject pDataObject, [MarshalAs(UnmanagedType.Bool)] bool fCreation, int dwReserved);
    [PreserveSig]
    ComHelper.HRESULT GetClipboardData(int dwReserved, out IDataObject ppDataObject);
    /// <summary>
    /// The message and rectangle use ComHelper types whose layout must match the native structures
    /// for the object to read correct values.
    /// </summary>
    [PreserveSig]
    ComHelper.HRESULT DoVerb(OLEIVERB iVerb, ComHelper.MSG lpmsg, IOleClientSite pActiveSite, int lindex, IntPtr hwndParent, ComHelper.RECT lprcPosRect);
    [PreserveSig]
    ComHelper.HRESULT EnumVerbs(out IEnumOLEVERB ppEnumOleVerb);
    [PreserveSig]
    ComHelper.HRESULT Update();
    [PreserveSig]
    ComHelper.HRESULT IsUpToDate();
    [PreserveSig]
    ComHelper.HRESULT GetUserClassID(out Guid pClsid);
    /// <summary>
    /// With LPWStr on an out string, the marshaller copies the native wide string into a managed
    /// string and frees the native buffer with the COM task allocator.
    /// </summary>
    [PreserveSig]
    ComHelper.HRESULT GetUserType(USERCLASSTYPE dwFormOfType, [MarshalAs(UnmanagedType.LPWStr)] out string pszUserType);
    [PreserveSig]
    ComHelper.HRESULT SetExtent(DVASPECT dwDrawAspect, ComHelper.SIZE psizel);
    [PreserveSig]
    ComHelper.HRESULT GetExtent(DVASPECT dwDrawAspect, [Out] ComHelper.SIZE psizel);
    [PreserveSig]
    ComHelper.HRESULT Advise(IAdviseSink pAdvSink, out int pdwConnection);
    [PreserveSig]
    ComHelper.HRESULT Unadvise(int dwConnection);
    [PreserveSig]
    ComHelper.HRESULT EnumAdvise(out IEnumSTATDATA ppenumAdvise);
    [PreserveSig]
    ComHelper.HRESULT GetMiscStatus(DVASPECT dwDrawAspect, out OLEMISC pdwStatus);
    [PreserveSig]
    ComHelper.HRESULT SetColorScheme(ComHelper.LOGPALETTE pLogpal);
}

/// <summary>
/// Streams come back as the framework's ComTypes.IStream, while nested storages use this same
/// declaration.
/// </summary>
[ComVisible(false), ComImport, Guid("0000000b-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
public interface IStorage
{
    [PreserveSig]
    ComHelper.HRESULT CreateStream([MarshalAs(UnmanagedType.LPWStr)] string pwcsName, STGM grfMode, int reserved1, int reserved2, out System.Runtime.InteropServices.ComTypes.IStream ppstm);
    [PreserveSig]
    ComHelper.HRESULT OpenStream([MarshalAs(UnmanagedType.LPWStr)] string pwcsName, IntPtr reserved1, STGM grfMode, int reserved2, out System.Runtime.InteropServices.ComTypes.IStream ppstm);
    [PreserveSig]
    ComHelper.HRESULT CreateStorage([MarshalAs(UnmanagedType.LPWStr)] string pwcsName, STGM grfMode, int reserved1, int reserved2, out IStorage ppstg);
    /// <summary>
    /// The exclusion names go as a native array of strings; passing null sends a null pointer.
    /// </summary>
    [PreserveSig]
    ComHelper.HRESULT OpenStorage([MarshalAs(UnmanagedType.LPWStr)] string pwcsName, IStorage pstgPriority, STGM grfMode, [MarshalAs(UnmanagedType.LPArray)] string[] snbExclude, int reserved, out IStorage ppstg);
    [PreserveSig]
    ComHelper.HRESULT CopyTo(int ciidExclude, [MarshalAs(UnmanagedType.LPArray)] Guid[] rgiidExclude, [MarshalAs(UnmanagedType.LPArray)] string[] snbExclude, IStorage pstgDest);
    [PreserveSig]
    ComHelper.HRESULT MoveElementTo([MarshalAs(UnmanagedType.LPWStr)] string pwcsName, IStorage pstgDest, [MarshalAs(UnmanagedType.LPWStr)] string pwcsNewName, STGMOVE grfFlags);
    [PreserveSig]
    ComHelper.HRESULT Commit(STGC grfCommitFlags);
    [PreserveSig]
    ComHelper.HRESULT Revert();
    /// <summary>
    /// The enumerator is returned as a raw IntPtr rather than a typed interface, so the caller must
    /// wrap it and release it itself.
    /// </summary>
    [PreserveSig]
    ComHelper.HRESULT EnumElements(int reserved1, IntPtr reserved2, int reserved3, out IntPtr ppenum);
    [PreserveSig]
    ComHelper.HRESULT DestroyElement([MarshalAs(UnmanagedType.LPWStr)] string pwcsName);
    [PreserveSig]
    ComHelper.HRESULT RenameElement([MarshalAs(UnmanagedType.LPWStr)] string pwcsOldName, [MarshalAs(UnmanagedType.LPWStr)] string pwcsNewName);
    /// <summary>
    /// The three time arguments are raw pointers, letting a caller pass IntPtr.Zero for any time it
    /// does not supply.
    /// </summary>
    [PreserveSig]
    ComHelper.HRESULT SetElementTimes([MarshalAs(UnmanagedType.LPWStr)] string pwcsName, IntPtr pctime, IntPtr patime, IntPtr pmtime);
    /// <summary>
    /// The class ID goes by reference marked In, so the native side reads it without the value
    /// being copied back.
    /// </summary>
    [PreserveSig]
    ComHelper.HRESULT SetClass([In] ref Guid clsid);
    [PreserveSig]
    ComHelper.HRESULT SetStateBits(int grfStateBits, int grfMask);
    [PreserveSig]
    ComHelper.HRESULT Stat(out System.Runtime.InteropServices.ComTypes.STATSTG pstatstg, int grfStatFlag);
}

/// <summary>
/// The target device and device context handles travel as raw IntPtr values, so the caller supplies
/// them and keeps ownership.
/// </summary>
[ComVisible(false), ComImport, Guid("0000010d-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
public interface IViewObject
{
    /// <summary>
    /// The continuation delegate is marshalled as a native function pointer that is only guaranteed
    /// valid while this call runs.
    /// </summary>
    [PreserveSig]
    ComHelper.HRESULT Draw(DVASPECT dwDrawAspect, int lindex, DVASPECTINFO pvAspect, IntPtr ptd, IntPtr hdcTargetDev, IntPtr hdcDraw, ComHelper.RECT lprcBounds, ComHelper.RECT lprcWBounds, [MarshalAs(UnmanagedType.FunctionPtr)] PFNCONTINUE pfnContinueProc, int dwContinue);
    [PreserveSig]
    ComHelper.HRESULT GetColorSet(DVASPECT dwDrawAspect, int lindex, DVASPECTINFO pvAspect, IntPtr ptd, IntPtr hicTargetDev, out IntPtr ppColorSet);
    [PreserveSig]
    ComHelper.HRESULT Freeze(DVASPECT dwDrawAspect, int lindex, DVASPECTINFO pvAspect, out int pdwFreeze);
    [PreserveSig]
    ComHelper.HRESULT Unfreeze(int dwFreeze);
    [PreserveSig]
    ComHelper.HRESULT SetAdvise(DVASPECT dwDrawAspect, ADVF advflag, IAdviseSink pAdvSink);
    [PreserveSig]
    ComHelper.HRESULT GetAdvise(out DVASPECT pAspects, out ADVF pAdvf, out IAdviseSink ppAdvSink);
}

[ComVisible(false), ComImport, Guid("00000127-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
public interface IViewObject2 : IViewObject
{
    /// <summary>
    /// All six IViewObject methods are restated first, in base order, so the new method falls on
    /// the slot right after them.
    /// </summary>
    [PreserveSig]
    new ComHelper.HRESULT Draw(DVASPECT dwDrawAspect, int lindex, DVASPECTINFO pvAspect, IntPtr ptd, IntPtr hdcTargetDev, IntPtr hdcDraw, ComHelper.RECT lprcBounds, ComHelper.RECT lprcWBounds, [MarshalAs(UnmanagedType.FunctionPtr)] PFNCONTINUE pfnContinueProc, int dwContinue);
    [PreserveSig]
    new ComHelper.HRESULT GetColorSet(DVASPECT dwDrawAspect, int lindex, DVASPECTINFO pvAspect, IntPtr ptd, IntPtr hicTargetDev, out IntPtr ppColorSet);
    [PreserveSig]
    new ComHelper.HRESULT Freeze(DVASPECT dwDrawAspect, int lindex, DVASPECTINFO pvAspect, out int pdwFreeze);
    [PreserveSig]
    new ComHelper.HRESULT Unfreeze(int dwFreeze);
    [PreserveSig]
    new ComHelper.HRESULT SetAdvise(DVASPECT dwDrawAspect, ADVF advflag, IAdviseSink pAdvSink);
    [PreserveSig]
    new ComHelper.HRESULT GetAdvise(out DVASPECT pAspects, out ADVF pAdvf, out IAdviseSink ppAdvSink);
    /// <summary>
    /// GetExtent is the only method added over IViewObject and must stay last to match its native
    /// position.
    /// </summary>
    [PreserveSig]
    ComHelper.HRESULT GetExtent(DVASPECT dwDrawAspect, int lindex, IntPtr ptd, [Out] ComHelper.SIZE lpsizel);
}
}
