/*
 * Declares the delegate signatures used as handler types for the drawing control's events, with
 * one delegate per event. Each parameter carries COM marshaling rules so arguments cross the
 * managed/unmanaged boundary in the expected form: interface pointers, BSTR strings and VARIANTs.
 * Parameters passed by ref let a handler write values back to the code that raised the event; many
 * signatures end in a ref short Cancel for this. ComVisible(false) keeps every delegate out of
 * what is exposed to COM, so they are used only on the managed side.
 */
namespace VDStdLib5
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The renderer arrives as a COM interface pointer. Cancel is a 16-bit integer rather than a
    /// bool, and because it is passed by ref, whatever value the handler leaves in it is visible to
    /// the caller after the handler returns.
    /// </summary>
    [ComVisible(false)]
    public delegate void _DVdrawEvents_DrawBackgroundEventHandler([MarshalAs(UnmanagedType.Interface)] vdRender Render, ref short Cancel);

    [ComVisible(false)]
    public delegate void _DVdrawEvents_DrawEventHandler([MarshalAs(UnmanagedType.Interface)] vdRender Render, ref short Cancel);

    [ComVisible(false)]
    public delegate void _DVdrawEvents_DrawGripsExEventHandler([MarshalAs(UnmanagedType.Interface)] vdFigure VdEntityObject, [MarshalAs(UnmanagedType.Interface)] vdRender Render, ref short Cancel);

    [ComVisible(false)]
    public delegate void _DVdrawEvents_DrawOsnapEventHandler([MarshalAs(UnmanagedType.Interface)] vdRender Render, VdConstOsnap OsnapType, ref short Cancel);

    [ComVisible(false)]
    public delegate void _DVdrawEvents_DrawOverAllEventHandler([MarshalAs(UnmanagedType.Interface)] vdRender Render, ref short Cancel);

    /// <summary>
    /// The parameter order here is renderer first, then entity. In the grip handlers below the
    /// order is entity first, then renderer, so handlers must not be swapped between these
    /// signatures.
    /// </summary>
    [ComVisible(false)]
    public delegate void _DVdrawEvents_EntityDrawEventHandler([MarshalAs(UnmanagedType.Interface)] vdRender Render, [MarshalAs(UnmanagedType.Interface)] vdFigure VdEntityObject, ref short Cancel);

    [ComVisible(false)]
    public delegate void _DVdrawEvents_EraseEntityEventHandler([MarshalAs(UnmanagedType.Interface)] vdPrimary entity, ref short Cancel);

    /// <summary>
    /// JobID is a short here, while the Job* handlers below take an int JobID.
    /// </summary>
    [ComVisible(false)]
    public delegate void _DVdrawEvents_FilterFigureEventHandler(short JobID, [MarshalAs(UnmanagedType.Interface)] vdFigure Figure, ref short Cancel);

    /// <summary>
    /// This handler has no Cancel. The only way it affects the caller is by overwriting the three
    /// coordinates in place through their ref parameters.
    /// </summary>
    [ComVisible(false)]
    public delegate void _DVdrawEvents_FilterPointEventHandler(ref double x, ref double y, ref double z);

    [ComVisible(false)]
    public delegate void _DVdrawEvents_GetGripPointsEventHandler([MarshalAs(UnmanagedType.Interface)] vdFigure VdEntityObject, [MarshalAs(UnmanagedType.Interface)] vdxyzlist Grips, ref short Cancel);

    /// <summary>
    /// The string is marshaled as a COM BSTR in both directions, so a handler can replace the
    /// filter text wholesale. The save-format handler below uses the same pattern.
    /// </summary>
    [ComVisible(false)]
    public delegate void _DVdrawEvents_GetOpenFileFilterFormatEventHandler([MarshalAs(UnmanagedType.BStr)] ref string FileFilterFormats);

    /// <summary>
    /// Both the drawing name and the password are ref BSTRs, so the handler can supply or change
    /// either one before the caller reads them back.
    /// </summary>
    [ComVisible(false)]
    public delegate void _DVdrawEvents_GetPasswordEventHandler([MarshalAs(UnmanagedType.BStr)] ref string drawingName, [MarshalAs(UnmanagedType.BStr)] ref string password, ref short Cancel);

    [ComVisible(false)]
    public delegate void _DVdrawEvents_GetSaveFileFilterFormatEventHandler([MarshalAs(UnmanagedType.BStr)] ref string FileFilterFormats);

    /// <summary>
    /// The validity result is written through ref bool bvalid instead of a Cancel flag.
    /// </summary>
    [ComVisible(false)]
    public delegate void _DVdrawEvents_IsValidOpenFormatEventHandler([MarshalAs(UnmanagedType.BStr)] ref string FileExtension, ref bool bvalid);

    /// <summary>
    /// UnmanagedType.Struct on an object marshals it as a VARIANT. Passing it by ref lets the
    /// handler replace the extra parameter with a value of any VARIANT type. The JobError,
    /// JobPrompt and JobStart handlers use the same shape.
    /// </summary>
    [ComVisible(false)]
    public delegate void _DVdrawEvents_JobEndEventHandler(int JobID, int StatusCode, [MarshalAs(UnmanagedType.Struct)] ref object ExtraParam, ref short Cancel);

    [ComVisible(false)]
    public delegate void _DVdrawEvents_JobErrorEventHandler(int JobID, int StatusCode, [MarshalAs(UnmanagedType.Struct)] ref object ExtraParam, ref short Cancel);

    /// <summary>
    /// The key code is passed by ref, so a handler can substitute a different key before the caller
    /// continues. Shift is passed by value and is read-only to the handler.
    /// </summary>
    [ComVisible(false)]
    public delegate void _DVdrawEvents_JobKeyDownEventHandler(int JobID, ref short KeyCode, short Shift, ref short Cancel);

    [ComVisible(false)]
    public delegate void _DVdrawEvents_JobKeyPressEventHandler(int JobID, ref short KeyAscii, ref short Cancel);

    [ComVisible(false)]
    public delegate void _DVdrawEvents_JobLoopEventHandler(int JobID, ref short Cancel);

    [ComVisible(false)]
    public delegate void _DVdrawEvents_JobMouseDownEventHandler(int JobID, short Button, short Shift, double x, double y, ref short Cancel);

    [ComVisible(false)]
    public delegate void _DVdrawEvents_JobPromptEventHandler(int JobID, int StatusCode, [MarshalAs(UnmanagedType.Struct)] ref object ExtraParam, ref short Cancel);

    [ComVisible(false)]
    public delegate void _DVdrawEvents_JobStartEventHandler(int JobID, int StatusCode, [MarshalAs(UnmanagedType.Struct)] ref object ExtraParam, ref short Cancel);

    [ComVisible(false)]
    public delegate void _DVdrawEvents_KeyDownEventHandler(ref short KeyCode, short Shift);

    [ComVisible(false)]
    public delegate void _DVdrawEvents_KeyPressEventHandler(ref short KeyAscii);

    [ComVisible(false)]
    public delegate void _DVdrawEvents_KeyUpEventHandler(ref short KeyCode, short Shift);

    [ComVisible(false)]
    public delegate void _DVdrawEvents_LeftMouseButtonDownEventHandler(double Xpos, double Ypos);

    [ComVisible(false)]
    public delegate void _DVdrawEvents_MouseDownEventHandler(short Button, short Shift, double x, double y);

    [ComVisible(false)]
    public delegate void _DVdrawEvents_MouseMoveEventHandler(short Button, short Shift, double x, double y);

    [ComVisible(false)]
    public delegate void _DVdrawEvents_MouseUpEventHandler(short Button, short Shift, double x, double y);

    /// <summary>
    /// Unlike the plain mouse handlers above, the wheel handler carries a Cancel flag.
    /// </summary>
    [ComVisible(false)]
    public delegate void _DVdrawEvents_MouseWheelEventHandler(short Flags, short Delta, double Xpos, double Ypos, ref short Cancel);

    /// <summary>
    /// Indexes is a VARIANT passed by ref, while the offsets dx, dy and dz are plain values the
    /// handler can only read.
    /// </summary>
    [ComVisible(false)]
    public delegate void _DVdrawEvents_MoveGripPointsAtExEventHandler([MarshalAs(UnmanagedType.Interface)] vdFigure VdEntityObject, [MarshalAs(UnmanagedType.Struct)] ref object Indexes, double dx, double dy, double dz, ref short Cancel);

    /// <summary>
    /// The success result comes back through ref bool, and both file names are ref BSTRs that the
    /// handler may rewrite.
    /// </summary>
    [ComVisible(false)]
    public delegate void _DVdrawEvents_NeedFileConvertEventHandler([MarshalAs(UnmanagedType.BStr)] ref string FileToOpen, [MarshalAs(UnmanagedType.BStr)] ref string TempFileName, VdConstFileVer CadVer, ref bool success);

    [ComVisible(false)]
    public delegate void _DVdrawEvents_NeedHelpEventHandler(int DialogId, int childControlId);

    [ComVisible(false)]
    public delegate void _DVdrawEvents_NoFileFindEventHandler([MarshalAs(UnmanagedType.BStr)] ref string FileName, ref short retvalue);

    [ComVisible(false)]
    public delegate void _DVdrawEvents_OpenURLEventHandler([MarshalAs(UnmanagedType.BStr)] ref string URLname, ref short Cancel);

    [ComVisible(false)]
    public delegate void _DVdrawEvents_ProgressBarPercentEventHandler(short percent, ref short Cancel);

    /// <summary>
    /// This handler has no parameters, so it can only react to the event and cannot pass anything
    /// back. The same holds for the screen-paint handler below.
    /// </summary>
    [ComVisible(false)]
    public delegate void _DVdrawEvents_ReadyStateChangeEventHandler();

    [ComVisible(false)]
    public delegate void _DVdrawEvents_ScreenPaintEventHandler();

    /// <summary>
    /// The scroll offsets are ref doubles, so a handler can alter the amount scrolled as well as
    /// cancel it.
    /// </summary>
    [ComVisible(false)]
    public delegate void _DVdrawEvents_ScrollViewEventHandler(ref double dx, ref double dy, ref short Cancel);

    [ComVisible(false)]
    public delegate void _DVdrawEvents_SizeWindowEventHandler(short cx, short cy, ref short Cancel);

    [ComVisible(false)]
    public delegate void _DVdrawEvents_TimerEventHandler(int timerid, ref short Cancel);

    [ComVisible(false)]
    public delegate void _DVdrawEvents_UpdateDlgDataEventHandler(int DlgItemID, short SaveAndValidateFlag, ref double Value, [MarshalAs(UnmanagedType.BStr)] ref string TextString, ref short Cancel);

    /// <summary>
    /// The payload is a VARIANT passed by value, and effect is not ref here. This differs from the
    /// drag-over handler below, where effect is ref and can be returned to the caller.
    /// </summary>
    [ComVisible(false)]
    public delegate void _DVdrawEvents_VDDragDropEventHandler(int format, [MarshalAs(UnmanagedType.Struct)] object data, int effect, double Xpos, double Ypos);

    /// <summary>
    /// On drop the effect enum is passed by value. The enter and over handlers below take it by ref
    /// instead, so the handler can choose the effect.
    /// </summary>
    [ComVisible(false)]
    public delegate void _DVdrawEvents_VDDragDropExEventHandler([MarshalAs(UnmanagedType.Interface)] vdDataObject DataObject, double Xpos, double Ypos, double ZPos, VdDropEffect DropEffect, ref short Cancel);

    [ComVisible(false)]
    public delegate void _DVdrawEvents_VDDragEnterExEventHandler([MarshalAs(UnmanagedType.Interface)] vdDataObject DataObject, double Xpos, double Ypos, double ZPos, ref VdDropEffect DropEffect, ref short Cancel);

    /// <summary>
    /// The leave handler receives only the data object and has no way to cancel or report back.
    /// </summary>
    [ComVisible(false)]
    public delegate void _DVdrawEvents_VDDragLeaveExEventHandler([MarshalAs(UnmanagedType.Interface)] vdDataObject DataObject);

    [ComVisible(false)]
    public delegate void _DVdrawEvents_VDDragOverEventHandler(int format, [MarshalAs(UnmanagedType.Struct)] object data, int keystate, double Xpos, double Ypos, ref int effect);

    /// <summary>
    /// This mirrors the drag-enter signature: the effect is passed by ref and Cancel is provided.
    /// </summary>
    [ComVisible(false)]
    public delegate void _DVdrawEvents_VDDragOverExEventHandler([MarshalAs(UnmanagedType.Interface)] vdDataObject DataObject, double Xpos, double Ypos, double ZPos, ref VdDropEffect DropEffect, ref short Cancel);
}
