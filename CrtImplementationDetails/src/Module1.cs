/*
 * Bridges managed code to a native lighting and device layer, and carries the start-up and
 * shutdown support that a mixed-mode module needs. The effect helpers turn duration words into
 * numeric timing values and walk effect layers region by region. For each region they check its
 * cells, start its effect and then hand the cells on. Below them sit raw helpers over 32-bit
 * native layouts: vectors kept as three pointers at offsets 0, 4 and 8, structures that grow a
 * bucket count by load factor, and an allocator that over-aligns large blocks and checks them
 * again on free. Module load and unload share the counter py, an error message held through a
 * GCHandle, and a reference-counted lock object. That lock guards exit-function lists whose begin
 * and end pointers are stored encoded.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Security;
using System.Threading;

partial class Module1
{

    /// <summary>
    /// FixedAddressValueType keeps each of these statics at one address, so native code holding a
    /// pointer to it keeps seeing the same field.
    /// </summary>
    [FixedAddressValueType]
    static b.Progress initializedVtables = 0;

    /// <summary>
    /// Set to 1 by the Interlocked.Exchange in DomainUnload, which is what limits unload work to a
    /// single run; ResetModuleUninitialized puts it back to 0.
    /// </summary>
    [FixedAddressValueType]
    static int moduleUninitialized = 0;

    [FixedAddressValueType]
    static b.Progress initializedNative = 0;

    /// <summary>
    /// DomainUnload does nothing while this is 0, so an unload before initialisation completes
    /// skips the exit callbacks and the counter decrement.
    /// </summary>
    [FixedAddressValueType]
    static int moduleInitialized = 0;

    [FixedAddressValueType]
    static b.Progress initializedPerProcess = 0;

    [FixedAddressValueType]
    static bool initializedNativeFromCctor = false;

    [FixedAddressValueType]
    static b.Progress initializedPerAppDomain = 0;

    /// <summary>
    /// Encoded end pointer of the app-domain exit list. It equals the begin pointer while the list
    /// is empty, and _atexit_helper advances it one slot per registration.
    /// </summary>
    [FixedAddressValueType]
    static unsafe delegate*<void>* __onexitend_app_domain = null;

    /// <summary>
    /// Holds a GCHandle value as a raw pointer. GetLockHandle turns it back into a GCHandle, and
    /// SetLock clears it before storing a new lock.
    /// </summary>
    [FixedAddressValueType]
    static unsafe void* lockHandle = null;

    /// <summary>
    /// Counts InitializeLock calls not yet matched by UninitializeLock. AddLockReference restarts
    /// it at 0 whenever a fresh lock object is created.
    /// </summary>
    [FixedAddressValueType]
    static int lockRefCount = 0;

    /// <summary>
    /// Capacity of the app-domain exit list in four-byte slots, not bytes; _initatexit_app_domain
    /// starts it at 32 and _atexit_helper raises it as the list grows.
    /// </summary>
    [FixedAddressValueType]
    static uint __exit_list_size_app_domain = 0u;

    /// <summary>
    /// Encoded start of the app-domain exit list. It must go through DecodePointer before being
    /// dereferenced, and it changes whenever the list is reallocated.
    /// </summary>
    [FixedAddressValueType]
    static unsafe delegate*<void>* __onexitbegin_app_domain = null;

    /// <summary>
    /// DecodePointer and EncodePointer are the Windows pointer-encoding pair; _atexit_helper
    /// decodes the stored list pointers, works on the raw values, then encodes them again before
    /// storing.
    /// </summary>
    [DllImport("KERNEL32.dll", SetLastError = false)]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [SuppressUnmanagedCodeSecurity]
    [System.Security.SecurityCritical]
    public static extern unsafe void* DecodePointer(void* _Ptr);

    [DllImport("KERNEL32.dll")]
    [SuppressUnmanagedCodeSecurity]
    [System.Security.SecurityCritical]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    public static extern unsafe void* EncodePointer(void* _Ptr);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern void StartLog();

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern ATL.IAtlStringMgr* GetStringManager(ATL.br* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern ATL.br* ConstructString(ATL.br* p0, sbyte* p1, ATL.IAtlStringMgr* p2);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void ThrowBadAlloc();

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void _invalid_parameter_noinfo_noreturn();

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void RaiseError(sbyte* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int CompareString(ATL.br* p0, char* p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void _CxxThrowException(void* p0, _s__ThrowInfo* p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void __CxxUnregisterExceptionObject(void* p0, int p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int __CxxQueryExceptionSize();

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int __CxxDetectRethrow(void* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int __CxxRegisterExceptionObject(void* p0, void* p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.I1)]
    internal unsafe static extern bool HasDevice(CRSy3_Mw* p0, sDeviceInst* p1);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal unsafe static extern void AddDevice(CRSy3_Mw* p0, sDeviceInst* p1, IRzDeviceControl* p2);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int CreateLightingDevice(IRzDeviceControl* p0, CLightingDevice** p1);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal unsafe static extern IRzDeviceControl* GetDeviceControl(CRSy3_Mw* p0, sDeviceInst* p1);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal unsafe static extern IRzDeviceControl* FindDeviceControl(CRSy3_Mw* p0, sDeviceInst* p1);

    /// <summary>
    /// Raw allocation used by Allocate on both its paths; Allocate checks the result for null
    /// itself.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void* @new(uint p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int DestroyLightingDevice(CLightingDevice* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern ATL.br* ConstructString(ATL.br* p0, ATL.br* p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int DestroyLightingEngine(CLightingEngine* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int CreateLightingEngine(uint p0, uint p1, CLightingEngine** p2);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal unsafe static extern void DestroyLogger(CFileLogger* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int CreateDirectoryW(char* p0, _SECURITY_ATTRIBUTES* p1);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal unsafe static extern void DestroyMiddleware(CRSy3_Mw* p0);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal unsafe static extern CRSy3_Mw* ConstructMiddleware(CRSy3_Mw* p0, sbyte* p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern ATL.br* ConstructString(ATL.br* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern ATL.br* AssignString(ATL.br* p0, ATL.br* p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern char* GetStringBuffer(ATL.dh* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void DestroyString(ATL.br* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern ATL.dh* ConstructWideString(ATL.dh* p0, ATL.IAtlStringMgr* p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern ATL.IAtlStringMgr* AfxGetStringManager();

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void DestroyWideString(ATL.dh* p0);

    /// <summary>
    /// Used by UninitializedMove and MoveRange with a byte count, so element counts must already be
    /// multiplied by the element size.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void* memmove(void* p0, void* p1, uint p2);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern ATL.br* AssignString(ATL.br* p0, char* p1);

    /// <summary>
    /// Deallocate ends here, after it has replaced an over-aligned pointer with the raw block
    /// address it stored.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void delete(void* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void* AllocateMemory(uint p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void FreeMemory(void* p0);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal unsafe static extern void delete(void* p0, uint p1);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal unsafe static extern void DestroyComModule(ATL.CAtlComModule* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void free(void* p0);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal unsafe static extern void* _getFiberPtrId();

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void _cexit();

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void Sleep(uint p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void abort();

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern void __security_init_cookie();

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

    /// <summary>
    /// Copies the element references, or the values if RzColor is a struct, into a new List,
    /// keeping their order. Changes to the returned list never affect the source list.
    /// </summary>
    static IList<Contract.Common.RzColor> CopyColorList(IList<Contract.Common.RzColor> colors)
    {
        IList<Contract.Common.RzColor> a;
        int i;
        a = new List<Contract.Common.RzColor>();
        // A null source yields an empty list instead of null, so callers can always enumerate the
        // result.
        if (null == colors)
        {
            return a;
        }
        // The loop reads Count on every pass, so it copies exactly the elements present; an empty
        // source skips the loop and returns the empty list.
        i = 0;
        if (0 < colors.Count)
        {
            do
            {
                a.Add(colors[i]);
                i = i + 1;
            } while (i < colors.Count);
        }
        return a;
    }

    /// <summary>
    /// C# string == is ordinal and case-sensitive, so "Short" or " fast" falls through to the 1700
    /// default; a null Duration also gives 1700 because null equals none of the literals.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    static unsafe bool StartStarlight(CEffectEngineWrapper* e, Contract.LightingEffectsLib.EffectRegion region)
    {
        // Sets the star timing from the duration word: "short" or "fast" gives 500, "long" or
        // "slow" gives 3000, and anything else, including null, gives 1700.
        uint a;
        a = 1700;
        if (!("short" == region.Duration) && !("fast" == region.Duration))
        {
            if ("long" == region.Duration || "slow" == region.Duration)
            {
                a = 3000;
            }
        }
        else
        {
            a = 500;
        }
        // Passes false together with the region; the other overload passes true and a null region.
        return rs(e, region.Colors, a, region.RandomColor, false, region);
    }

    /// <summary>
    /// Uses the same duration mapping as the region overload. Colours, duration and the random flag
    /// are passed in directly instead of being read from a region.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    static unsafe bool StartStarlight(CEffectEngineWrapper* e, IList<Contract.Common.RzColor> rzColors, [MarshalAs(UnmanagedType.LPWStr)] string duration, [MarshalAs(UnmanagedType.U1)] bool randomColor)
    {
        uint a;
        a = 1700;
        if (!("short" == duration) && !("fast" == duration))
        {
            if ("long" == duration || "slow" == duration)
            {
                a = 3000;
            }
        }
        else
        {
            a = 500;
        }
        return rs(e, rzColors, a, randomColor, true, (Contract.LightingEffectsLib.EffectRegion)null);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    static unsafe bool StartFire(CEffectEngineWrapper* e)
    {
        // Fire uses two fixed colours: pure red first, then orange (255, 127, 0). Green and blue
        // on a new RzColor are left at their defaults.
        Contract.Common.RzColor rzColor;
        List<Contract.Common.RzColor> a;
        Contract.Common.RzColor rzColor2;
        a = new List<Contract.Common.RzColor>();
        rzColor = new Contract.Common.RzColor();
        rzColor.Red = (Byte)255;
        rzColor.Green = (Byte)127;
        rzColor2 = new Contract.Common.RzColor();
        rzColor2.Red = (Byte)255;
        a.Add(rzColor2);
        a.Add(rzColor);
        // Hands the fixed two-colour list to rt. The fire branch of ApplyLightingEffects calls rt
        // in the same way, but with the region's own colours.
        return rt(e, a);
    }

    /// <summary>
    /// Only the duration word is translated here. start, cycle and end reach rw unchanged, together
    /// with the colour list and the random flag.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    static unsafe bool StartBreathing(CEffectEngineWrapper* e, IList<Contract.Common.RzColor> clrs, [MarshalAs(UnmanagedType.U1)] bool randomColor, [MarshalAs(UnmanagedType.LPWStr)] string duration, [MarshalAs(UnmanagedType.LPWStr)] string start, uint cycle, [MarshalAs(UnmanagedType.LPWStr)] string end)
    {
        uint a;
        // Breathing timing: "short" or "fast" gives 3000, "long" or "slow" gives 14000, and any
        // other word gives 7000.
        a = 7000;
        if (!("short" == duration) && !("fast" == duration))
        {
            if ("long" == duration || "slow" == duration)
            {
                a = 14000;
            }
        }
        else
        {
            a = 3000;
        }
        // For example, duration "slow" makes a 14000 and "medium" leaves the 7000 default before
        // rw is called.
        return rw(e, clrs, randomColor, a, start, cycle, end);
    }

    /// <summary>
    /// Each known effect name follows one pattern: for every region, ry must accept the cells, the
    /// effect's start call must succeed, and then sc receives the cells. The start calls are
    /// StartBreathing, rp, rq, rr, rt, StartStarlight, rv or the static colour call ru.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    static unsafe bool ApplyLightingEffects(CEffectEngineWrapper* e, Contract.LightingEffectsLib.LightingEffects pItem, Resolver.LightingEffectsResolver resolver)
    {
        int num;
        // Runs before any layer is walked. Layers are applied in list order, skipping null or
        // hidden layers and any effect name not listed here.
        ro(e);
        Contract.LightingEffectsLib.EffectLayer effectLayer;
        num = 0;
        // An empty layer list skips the loop, so only ro runs and the method returns true.
        if (0 < pItem.EffectLayers.Count)
        {
            do
            {
                effectLayer = pItem.EffectLayers[num];
                // A null entry is stepped over without touching Effect, so a list with gaps does
                // not throw here.
                if (null != effectLayer && effectLayer.Visible)
                {
                    // Effect names are compared ordinally and case-sensitively; "Static" matches
                    // no branch, and that layer is ignored.
                    if ("static" == effectLayer.Effect)
                    {
                        foreach (Contract.LightingEffectsLib.EffectRegion item in effectLayer.Regions)
                        {
                            // A region is handled only when its cells pass the check. The first
                            // effect that fails aborts the whole apply and returns false, leaving
                            // the earlier layers already applied.
                            if (ry(e, item.Cells, resolver))
                            {
                                if (!ru(e, item.Colors))
                                {
                                    return false;
                                }
                                // The region's cells are only taken on after its effect started;
                                // the cast assumes Cells is a Dictionary.
                                sc(e, (Dictionary<Contract.Common.Device, List<Contract.LightingEffectsLib.DeviceCell>>)item.Cells, resolver);
                            }
                        }
                    }
                    else if ("breathing" == effectLayer.Effect)
                    {
                        foreach (Contract.LightingEffectsLib.EffectRegion item in effectLayer.Regions)
                        {
                            if (ry(e, item.Cells, resolver))
                            {
                                if (!StartBreathing(e, item.Colors, item.RandomColor, item.Duration, item.Start, item.Cycle, item.End))
                                {
                                    return false;
                                }
                                sc(e, (Dictionary<Contract.Common.Device, List<Contract.LightingEffectsLib.DeviceCell>>)item.Cells, resolver);
                            }
                        }
                    }
                    else if ("wave" == effectLayer.Effect)
                    {
                        foreach (Contract.LightingEffectsLib.EffectRegion item in effectLayer.Regions)
                        {
                            if (ry(e, item.Cells, resolver))
                            {
                                // Wave and ripple pass the whole region to rp and rv, so those
                                // calls read whatever region fields they need themselves.
                                if (!rp(e, item))
                                {
                                    return false;
                                }
                                sc(e, (Dictionary<Contract.Common.Device, List<Contract.LightingEffectsLib.DeviceCell>>)item.Cells, resolver);
                            }
                        }
                    }
                    else if ("spectrum" == effectLayer.Effect)
                    {
                        foreach (Contract.LightingEffectsLib.EffectRegion item in effectLayer.Regions)
                        {
                            if (ry(e, item.Cells, resolver))
                            {
                                // Spectrum passes only the region's Duration; its colours and
                                // random flag are not used on this path.
                                if (!rq(e, item.Duration))
                                {
                                    return false;
                                }
                                sc(e, (Dictionary<Contract.Common.Device, List<Contract.LightingEffectsLib.DeviceCell>>)item.Cells, resolver);
                            }
                        }
                    }
                    else if ("reactive" == effectLayer.Effect)
                    {
                        foreach (Contract.LightingEffectsLib.EffectRegion item in effectLayer.Regions)
                        {
                            if (ry(e, item.Cells, resolver))
                            {
                                // Reactive passes the colours and the raw duration word; no number
                                // is mapped from the word here, unlike starlight and breathing.
                                if (!rr(e, item.Colors, item.Duration))
                                {
                                    return false;
                                }
                                sc(e, (Dictionary<Contract.Common.Device, List<Contract.LightingEffectsLib.DeviceCell>>)item.Cells, resolver);
                            }
                        }
                    }
                    else if ("fire" == effectLayer.Effect)
                    {
                        foreach (Contract.LightingEffectsLib.EffectRegion item in effectLayer.Regions)
                        {
                            if (ry(e, item.Cells, resolver))
                            {
                                if (!rt(e, item.Colors))
                                {
                                    return false;
                                }
                                sc(e, (Dictionary<Contract.Common.Device, List<Contract.LightingEffectsLib.DeviceCell>>)item.Cells, resolver);
                            }
                        }
                    }
                    else if ("starlight" == effectLayer.Effect)
                    {
                        foreach (Contract.LightingEffectsLib.EffectRegion item in effectLayer.Regions)
                        {
                            if (ry(e, item.Cells, resolver))
                            {
                                if (!StartStarlight(e, item))
                                {
                                    return false;
                                }
                                sc(e, (Dictionary<Contract.Common.Device, List<Contract.LightingEffectsLib.DeviceCell>>)item.Cells, resolver);
                            }
                        }
                    }
                    else if ("ripple" == effectLayer.Effect)
                    {
                        foreach (Contract.LightingEffectsLib.EffectRegion item in effectLayer.Regions)
                        {
                            if (ry(e, item.Cells, resolver))
                            {
                                if (!rv(e, item))
                                {
                                    return false;
                                }
                                sc(e, (Dictionary<Contract.Common.Device, List<Contract.LightingEffectsLib.DeviceCell>>)item.Cells, resolver);
                            }
                        }
                    }
                }
                num = num + 1;
            } while (num < pItem.EffectLayers.Count);
        }
        // True is returned even when no region passed ry, so true means "nothing failed", not
        // "something was applied".
        return true;
    }

    /// <summary>
    /// The vector layouts here keep the first-element pointer in the word at offset 0 and the
    /// last-element pointer at offset 4. A begin iterator is just a copy of the word at 0, written
    /// into the caller's result slot, and that slot is returned.
    /// </summary>
    static unsafe std.bu* GetBegin(std.bv* _This, std.bu* _Result)
    {
        *(int*)_Result = *(int*)_This;
        return _Result;
    }

    /// <summary>
    /// The end iterator copies the word at offset 4, the one-past-last pointer, into the caller's
    /// result slot.
    /// </summary>
    static unsafe std.bx* GetEnd(std.bz* _This, std.bx* _Result)
    {
        *(int*)_Result = *(int*)((byte*)_This + 4);
        return _Result;
    }

    static unsafe std.bx* GetBegin(std.bz* _This, std.bx* _Result)
    {
        *(int*)_Result = *(int*)_This;
        return _Result;
    }

    /// <summary>
    /// Destroying a vector only releases its buffer. No per-element destructor runs, so this suits
    /// element types that need none.
    /// </summary>
    static unsafe void DestroyVector(std.bz* _This)
    {
        ReleaseStorage(_This);
    }

    static unsafe std.bw* GetEnd(std.bs* _This, std.bw* _Result)
    {
        *(int*)_Result = *(int*)((byte*)_This + 4);
        return _Result;
    }

    static unsafe std.bw* GetBegin(std.bs* _This, std.bw* _Result)
    {
        *(int*)_Result = *(int*)_This;
        return _Result;
    }

    static unsafe void DestroyVector(std.bs* _This)
    {
        ReleaseStorage(_This);
    }

    static unsafe std.af* GetBegin(std.bt* _This, std.af* _Result)
    {
        *(int*)_Result = *(int*)_This;
        return _Result;
    }

    static unsafe std.az* GetBegin(std.bm* _This, std.az* _Result)
    {
        *(int*)_Result = *(int*)_This;
        return _Result;
    }

    static unsafe void DestroyVector(std.bm* _This)
    {
        ReleaseStorage(_This);
    }

    static unsafe std.bb* GetBegin(std.bl* _This, std.bb* _Result)
    {
        *(int*)_Result = *(int*)_This;
        return _Result;
    }

    static unsafe void DestroyVector(std.bl* _This)
    {
        ReleaseStorage(_This);
    }

    /// <summary>
    /// The node pointer is the first word of _This. A count of 1 with a size of 12 stays below 4096
    /// bytes, so Deallocate takes the plain delete path.
    /// </summary>
    static unsafe void FreeNode(std.ch* _This)
    {
        Deallocate(*(void**)_This, 1u, 12u);
    }

    static unsafe void FreeNode(std.ci* _This)
    {
        Deallocate(*(void**)_This, 1u, 12u);
    }

    /// <summary>
    /// Frees the buffer sized from its capacity, the end-of-storage pointer at +8, not from its
    /// size at +4. It then zeroes all three pointers so a second call does nothing.
    /// </summary>
    static unsafe void ReleaseStorage(std.bz* _This)
    {
        uint num;
        num = (uint)(*(int*)_This);
        if (num != 0u)
        {
            // Capacity in elements is (end of storage − first) >> 2. For example, first 0x1000 and
            // end of storage 0x1010 give 16 bytes, which is 4 four-byte elements passed with size
            // 4.
            Deallocate((void*)num, (uint)((int)((uint)(*(int*)((byte*)_This + 8)) - num) >> 2), 4u);
            *(int*)_This = 0;
            *(int*)((byte*)_This + 4) = 0;
            *(int*)((byte*)_This + 8) = 0;
        }
    }

    static unsafe void ReleaseStorage(std.bs* _This)
    {
        uint num;
        num = (uint)(*(int*)_This);
        if (num != 0u)
        {
            // Elements here are 68 bytes each, so the capacity is the byte span divided by 68
            // rather than shifted right by 2.
            Deallocate((void*)num, (uint)((*(int*)((byte*)_This + 8) - (int)num) / 68), 68u);
            *(int*)_This = 0;
            *(int*)((byte*)_This + 4) = 0;
            *(int*)((byte*)_This + 8) = 0;
        }
    }

    static unsafe void DestroyVector(std.cp* _This)
    {
        ReleaseStorage(_This);
    }

    static unsafe void DestroyVector(std.cs* _This)
    {
        ReleaseStorage(_This);
    }

    static unsafe void DestroyVector(std.cx* _This)
    {
        ReleaseStorage(_This);
    }

    static unsafe std.am* GetBegin(std.cy* _This, std.am* _Result)
    {
        *(int*)_Result = *(int*)_This;
        return _Result;
    }

    static unsafe void DestroyVector(std.db* _This)
    {
        ReleaseStorage(_This);
    }

    static unsafe std.ao* GetBegin(std.dc* _This, std.ao* _Result)
    {
        *(int*)_Result = *(int*)_This;
        return _Result;
    }

    /// <summary>
    /// Same release sequence as the std.bz version, applied to another vector layout with four-byte
    /// elements.
    /// </summary>
    static unsafe void ReleaseStorage(std.bm* _This)
    {
        uint num;
        num = (uint)(*(int*)_This);
        if (num != 0u)
        {
            Deallocate((void*)num, (uint)((int)((uint)(*(int*)((byte*)_This + 8)) - num) >> 2), 4u);
            *(int*)_This = 0;
            *(int*)((byte*)_This + 4) = 0;
            *(int*)((byte*)_This + 8) = 0;
        }
    }

    static unsafe void ReleaseStorage(std.bl* _This)
    {
        uint num;
        num = (uint)(*(int*)_This);
        if (num != 0u)
        {
            Deallocate((void*)num, (uint)((int)((uint)(*(int*)((byte*)_This + 8)) - num) >> 2), 4u);
            *(int*)_This = 0;
            *(int*)((byte*)_This + 4) = 0;
            *(int*)((byte*)_This + 8) = 0;
        }
    }

    /// <summary>
    /// 16-byte and 20-byte nodes are freed the same way as the 12-byte ones: one element of the
    /// given size, below the aligned threshold.
    /// </summary>
    static unsafe void FreeNode(std.di* _This)
    {
        Deallocate(*(void**)_This, 1u, 16u);
    }

    static unsafe void FreeNode(std.dj* _This)
    {
        Deallocate(*(void**)_This, 1u, 16u);
    }

    static unsafe void FreeNode(std.dk* _This)
    {
        Deallocate(*(void**)_This, 1u, 20u);
    }

    static unsafe void FreeNode(std.dl* _This)
    {
        Deallocate(*(void**)_This, 1u, 16u);
    }

    /// <summary>
    /// Both words are zeroed before wm is called, so wm sees a cleared object; wm's return value
    /// then becomes the first word.
    /// </summary>
    static unsafe std.ck* InitializeList(std.ck* _This)
    {
        *(int*)_This = 0;
        *(int*)((byte*)_This + 4) = 0;
        *(int*)_This = wm(_This, 0, 0);
        return _This;
    }

    static unsafe void ReleaseStorage(std.cp* _This)
    {
        uint num;
        num = (uint)(*(int*)_This);
        if (num != 0u)
        {
            Deallocate((void*)num, (uint)((int)((uint)(*(int*)((byte*)_This + 8)) - num) >> 2), 4u);
            *(int*)_This = 0;
            *(int*)((byte*)_This + 4) = 0;
            *(int*)((byte*)_This + 8) = 0;
        }
    }

    static unsafe void ReleaseStorage(std.cs* _This)
    {
        uint num;
        num = (uint)(*(int*)_This);
        if (num != 0u)
        {
            Deallocate((void*)num, (uint)((int)((uint)(*(int*)((byte*)_This + 8)) - num) >> 2), 4u);
            *(int*)_This = 0;
            *(int*)((byte*)_This + 4) = 0;
            *(int*)((byte*)_This + 8) = 0;
        }
    }

    static unsafe void ReleaseStorage(std.cx* _This)
    {
        uint num;
        num = (uint)(*(int*)_This);
        if (num != 0u)
        {
            Deallocate((void*)num, (uint)((int)((uint)(*(int*)((byte*)_This + 8)) - num) >> 2), 4u);
            *(int*)_This = 0;
            *(int*)((byte*)_This + 4) = 0;
            *(int*)((byte*)_This + 8) = 0;
        }
    }

    static unsafe void ReleaseStorage(std.db* _This)
    {
        uint num;
        num = (uint)(*(int*)_This);
        if (num != 0u)
        {
            Deallocate((void*)num, (uint)((int)((uint)(*(int*)((byte*)_This + 8)) - num) >> 2), 4u);
            *(int*)_This = 0;
            *(int*)((byte*)_This + 4) = 0;
            *(int*)((byte*)_This + 8) = 0;
        }
    }

    /// <summary>
    /// Empty: building this allocator needs no work, so callers can invoke it in any order.
    /// </summary>
    static unsafe void ConstructAllocator(std.dw* _This)
    {
    }

    /// <summary>
    /// Empty: no per-element destruction is done for this range.
    /// </summary>
    static unsafe void DestroyRange(std.cp* _This, std.bd* _First, std.bd* _Last)
    {
    }

    static unsafe void ConstructAllocator(std.ea* _This)
    {
    }

    static unsafe void DestroyRange(std.cs* _This, std.be* _First, std.be* _Last)
    {
    }

    static unsafe std.ah* GetBegin(std.cu* _This, std.ah* _Result)
    {
        *(int*)_Result = *(int*)_This;
        return _Result;
    }

    static unsafe std.ai* GetBegin(std.cu* _This, std.ai* _Result)
    {
        *(int*)_Result = *(int*)_This;
        return _Result;
    }

    static unsafe void ConstructAllocator(std.ee* _This)
    {
    }

    static unsafe void DestroyRange(std.cx* _This, std.bf* _First, std.bf* _Last)
    {
    }

    static unsafe std.al* GetBegin(std.cy* _This, std.al* _Result)
    {
        *(int*)_Result = *(int*)_This;
        return _Result;
    }

    static unsafe void ConstructAllocator(std.eh* _This)
    {
    }

    static unsafe void DestroyRange(std.db* _This, std.bg* _First, std.bg* _Last)
    {
    }

    static unsafe std.an* GetBegin(std.dc* _This, std.an* _Result)
    {
        *(int*)_Result = *(int*)_This;
        return _Result;
    }

    static unsafe std.ei* GetBegin(std.cp* _This, std.ei* _Result)
    {
        *(int*)_Result = *(int*)_This;
        return _Result;
    }

    static unsafe std.ek* GetBegin(std.cs* _This, std.ek* _Result)
    {
        *(int*)_Result = *(int*)_This;
        return _Result;
    }

    static unsafe std.em* GetBegin(std.cx* _This, std.em* _Result)
    {
        *(int*)_Result = *(int*)_This;
        return _Result;
    }

    static unsafe std.eo* GetBegin(std.db* _This, std.eo* _Result)
    {
        *(int*)_Result = *(int*)_This;
        return _Result;
    }

    /// <summary>
    /// The AdoptIterator overloads all have empty bodies, so they leave both arguments untouched.
    /// </summary>
    static unsafe void AdoptIterator(std.dt* _This, std.cn** _Ptr)
    {
    }

    static unsafe void AdoptIterator(std.dt* _This, int* _Ptr)
    {
    }

    static unsafe void AdoptIterator(std.ej* _This, std.dx** _Ptr)
    {
    }

    static unsafe void AdoptIterator(std.el* _This, std.eb** _Ptr)
    {
    }

    static unsafe void AdoptIterator(std.en* _This, std.dp** _Ptr)
    {
    }

    static unsafe void AdoptIterator(std.ep* _This, std.dr** _Ptr)
    {
    }

    static unsafe void AdoptIterator(std.ej* _This, std.cq* _Ptr)
    {
    }

    static unsafe void AdoptIterator(std.el* _This, std.ct* _Ptr)
    {
    }

    static unsafe void AdoptIterator(std.en* _This, std.cd* _Ptr)
    {
    }

    static unsafe void AdoptIterator(std.ep* _This, std.cf* _Ptr)
    {
    }

    static unsafe std.az* GetEnd(std.bm* _This, std.az* _Result)
    {
        *(int*)_Result = *(int*)((byte*)_This + 4);
        return _Result;
    }

    static unsafe std.bb* GetEnd(std.bl* _This, std.bb* _Result)
    {
        *(int*)_Result = *(int*)((byte*)_This + 4);
        return _Result;
    }

    /// <summary>
    /// Each element is a uint, so the one-past-last pointer at offset 4 moves by 4 bytes per push.
    /// </summary>
    static unsafe void PushBack(std.bl* _This, uint* V)
    {
        // When the size pointer has reached the capacity pointer the vector grows first. The write
        // is skipped if no storage exists, but the end pointer still advances by 4.
        if (*(int*)((byte*)_This + 4) == *(int*)((byte*)_This + 8))
        {
            // um is called with 1 only when the buffer is full.
            um(_This, 1u);
        }
        // The slot pointer is read after the possible um call, so it reflects whatever buffer the
        // vector has after that call.
        uint* ptr = *(uint**)((byte*)_This + 4);
        if (ptr != null)
        {
            *ptr = *V;
        }
        *(int*)((byte*)_This + 4) = *(int*)((byte*)_This + 4) + 4;
    }

    static unsafe std.bi* GetBegin(std.cr* _This, std.bi* _Result)
    {
        *(int*)_Result = *(int*)_This;
        return _Result;
    }

    /// <summary>
    /// Writes the int pointer into the first word of refX and returns refX, so the call can be
    /// chained.
    /// </summary>
    static unsafe std.eu* SetPointer(std.eu* refX, int* _Right)
    {
        *(int**)refX = _Right;
        return refX;
    }

    static unsafe std.ew* SetPointer(std.ew* refX, int* _Right)
    {
        *(int**)refX = _Right;
        return refX;
    }

    static unsafe _rzRGBAmatrix_* UninitializedMove(_rzRGBAmatrix_* _First, _rzRGBAmatrix_* _Last, _rzRGBAmatrix_* _Dest, std.df* _Al)
    {
        uint num;
        // Copies raw bytes with memmove, so the source and destination ranges may overlap. It
        // returns the end of the destination.
        num = (uint)((byte*)_Last - (byte*)_First);
        memmove(_Dest, _First, num);
        return (_rzRGBAmatrix_*)((byte*)_Dest + num);
    }

    /// <summary>
    /// The two tag values are default-constructed and carry no data. They only choose which
    /// forwarding target is called, here zy.
    /// </summary>
    static unsafe _stInputData* UninitializedMove(_stInputData* _First, _stInputData* _Last, _stInputData* _Dest, std.cl* _Al)
    {
        std._Any_tag any_tag = default(std._Any_tag);
        std._General_ptr_iterator_tag general_ptr_iterator_tag = default(std._General_ptr_iterator_tag);
        return zy(_First, _Last, _Dest, _Al, general_ptr_iterator_tag, any_tag);
    }

    static unsafe std.bd* UninitializedMove(std.bd* _First, std.bd* _Last, std.bd* _Dest, std.du* _Al)
    {
        std._Any_tag any_tag = default(std._Any_tag);
        std._General_ptr_iterator_tag general_ptr_iterator_tag = default(std._General_ptr_iterator_tag);
        return zz(_First, _Last, _Dest, _Al, general_ptr_iterator_tag, any_tag);
    }

    static unsafe std.be* UninitializedMove(std.be* _First, std.be* _Last, std.be* _Dest, std.dy* _Al)
    {
        std._Any_tag any_tag = default(std._Any_tag);
        std._General_ptr_iterator_tag general_ptr_iterator_tag = default(std._General_ptr_iterator_tag);
        return aaa(_First, _Last, _Dest, _Al, general_ptr_iterator_tag, any_tag);
    }

    static unsafe std.bf* UninitializedMove(std.bf* _First, std.bf* _Last, std.bf* _Dest, std.ec* _Al)
    {
        std._Any_tag any_tag = default(std._Any_tag);
        std._General_ptr_iterator_tag general_ptr_iterator_tag = default(std._General_ptr_iterator_tag);
        return aab(_First, _Last, _Dest, _Al, general_ptr_iterator_tag, any_tag);
    }

    static unsafe std.bg* UninitializedMove(std.bg* _First, std.bg* _Last, std.bg* _Dest, std.ef* _Al)
    {
        std._Any_tag any_tag = default(std._Any_tag);
        std._General_ptr_iterator_tag general_ptr_iterator_tag = default(std._General_ptr_iterator_tag);
        return aac(_First, _Last, _Dest, _Al, general_ptr_iterator_tag, any_tag);
    }

    /// <summary>
    /// Rotates by three reversals: [_First, _Mid), then [_Mid, _Last), then the whole range. Empty
    /// halves are skipped.
    /// </summary>
    static unsafe uint* Rotate(uint* _First, uint* _Mid, uint* _Last, std.random_access_iterator_tag _Category_tag)
    {
        uint* ptr;
        uint* ptr2;
        uint* ptr3;
        uint* ptr4;
        uint* ptr5;
        ptr = _Mid;
        ptr3 = _First;
        uint num;
        uint num2;
        if (_First != _Mid)
        {
            do
            {
                // The end pointer steps back before the comparison, so an odd-length range stops
                // when the pointers meet on the middle element, and an even-length range stops
                // once they have crossed.
                ptr = ptr - 1;
                if (ptr3 == ptr)
                {
                    break;
                }
                uint num3 = *ptr3;
                *ptr3 = *ptr;
                *ptr = num3;
                ptr3 = ptr3 + 1;
            } while (ptr3 != ptr);
        }
        ptr5 = _Last;
        ptr4 = _Mid;
        // If _Mid equals _Last, this reversal is skipped and the final pass reverses [_First,
        // _Last) on its own.
        if (_Mid != _Last)
        {
            do
            {
                ptr5 = ptr5 - 1;
                if (ptr4 == ptr5)
                {
                    break;
                }
                num2 = *ptr4;
                *ptr4 = *ptr5;
                *ptr5 = num2;
                ptr4 = ptr4 + 1;
            } while (ptr4 != ptr5);
        }
        ptr2 = _Last;
        ptr3 = _First;
        if (_First != _Last)
        {
            do
            {
                ptr2 = ptr2 - 1;
                if (ptr3 == ptr2)
                {
                    break;
                }
                num = *ptr3;
                *ptr3 = *ptr2;
                *ptr2 = num;
                ptr3 = ptr3 + 1;
            } while (ptr3 != ptr2);
        }
        // Returns where the old first element now sits, which is _First advanced by the length of
        // [_Mid, _Last). For example, with 5 elements and the middle at index 2, that is index 3.
        return (uint*)((byte*)_First + (((byte*)_Last - (byte*)_Mid) >> 2) * 4);
    }

    /// <summary>
    /// Reads the element count from offset 8 and the bucket count from offset 28. For example, a
    /// maximum load of 1.0 with 9 elements in 8 buckets gives 1.125, so 8 becomes 64; at 1024
    /// buckets the next step is 2048.
    /// </summary>
    static unsafe void CheckRehash(std.ca* _This)
    {
        uint num;
        uint bucket_count = (uint)(*(int*)((byte*)_This + 28));
        // Rehashes when the element count divided by the bucket count exceeds the maximum load
        // factor stored at offset 0. The bucket count grows 8x while it is below 512 and 2x while
        // it is below 536870911; above that it stays the same.
        if (*(float*)_This < (float)((float)(uint)(*(int*)((byte*)_This + 8)) / (float)bucket_count))
        {
            num = bucket_count;
            if (num < 512u)
            {
                num *= 8u;
            }
            else if (num < 536870911u)
            {
                num <<= 1;
            }
            // uw receives the new bucket count and aar runs after it; the order is the same in
            // every CheckRehash overload.
            uw(_This, num);
            aar(_This);
        }
    }

    /// <summary>
    /// Same rule as the std.ca version; only the two calls after the new size differ (uy and aat).
    /// </summary>
    static unsafe void CheckRehash(std.cc* _This)
    {
        uint num;
        uint bucket_count = (uint)(*(int*)((byte*)_This + 28));
        if (*(float*)_This < (float)((float)(uint)(*(int*)((byte*)_This + 8)) / (float)bucket_count))
        {
            num = bucket_count;
            if (num < 512u)
            {
                num *= 8u;
            }
            else if (num < 536870911u)
            {
                num <<= 1;
            }
            uy(_This, num);
            aat(_This);
        }
    }

    static unsafe void CheckRehash(std.ce* _This)
    {
        uint num;
        uint bucket_count = (uint)(*(int*)((byte*)_This + 28));
        if (*(float*)_This < (float)((float)(uint)(*(int*)((byte*)_This + 8)) / (float)bucket_count))
        {
            num = bucket_count;
            if (num < 512u)
            {
                num *= 8u;
            }
            else if (num < 536870911u)
            {
                num <<= 1;
            }
            ve(_This, num);
            aau(_This);
        }
    }

    static unsafe void CheckRehash(std.cg* _This)
    {
        uint num;
        uint bucket_count = (uint)(*(int*)((byte*)_This + 28));
        if (*(float*)_This < (float)((float)(uint)(*(int*)((byte*)_This + 8)) / (float)bucket_count))
        {
            num = bucket_count;
            if (num < 512u)
            {
                num *= 8u;
            }
            else if (num < 536870911u)
            {
                num <<= 1;
            }
            vh(_This, num);
            aav(_This);
        }
    }

    /// <summary>
    /// memmove copies (_Last − _First) bytes and returns the destination end, so a range shifted
    /// inside one buffer stays correct even when source and destination overlap.
    /// </summary>
    static unsafe _rzRGBAmatrix_* MoveRange(_rzRGBAmatrix_* _First, _rzRGBAmatrix_* _Last, _rzRGBAmatrix_* _Dest)
    {
        uint num;
        num = (uint)((byte*)_Last - (byte*)_First);
        memmove(_Dest, _First, num);
        return (_rzRGBAmatrix_*)((byte*)_Dest + num);
    }

    /// <summary>
    /// Pointer elements are moved as raw bytes, so the pointed-to objects are neither copied nor
    /// released.
    /// </summary>
    static unsafe void** MoveRange(void** _First, void** _Last, void** _Dest)
    {
        uint num;
        num = (uint)((byte*)_Last - (byte*)_First);
        memmove(_Dest, _First, num);
        return (void**)((byte*)_Dest + num);
    }

    static unsafe uint* MoveRange(uint* _First, uint* _Last, uint* _Dest)
    {
        uint num;
        num = (uint)((byte*)_Last - (byte*)_First);
        memmove(_Dest, _First, num);
        return (uint*)((byte*)_Dest + num);
    }

    /// <summary>
    /// Empty: this two-pointer delete does no work and frees nothing.
    /// </summary>
    static unsafe void delete(void* A_0, void* A_1)
    {
    }

    /// <summary>
    /// FNV-1a 32-bit hash: start from the offset basis, then for each byte XOR it in and multiply
    /// by the FNV prime, wrapping modulo 2^32. A zero count returns the offset basis unchanged.
    /// </summary>
    static unsafe uint HashBytes(byte* _First, uint _Count)
    {
        uint num;
        uint num2;
        num = 2166136261u;
        num2 = 0u;
        if (0u < _Count)
        {
            do
            {
                // Each byte is widened to uint before the XOR, and the multiply wraps instead of
                // overflowing.
                num = (*(_First + num2) ^ num) * 16777619u;
                num2++;
            } while (num2 < _Count);
        }
        return num;
    }

    static unsafe void* Allocate(uint _Count, uint _Sz, [MarshalAs(UnmanagedType.U1)] bool _Try_aligned_allocation)
    {
        // A zero count returns null without allocating; Deallocate with a zero size never takes
        // the aligned path.
        if (_Count == 0)
        {
            return null;
        }
        // Guards the multiplication below against 32-bit overflow. For example, a count of
        // 0x40000001 with a size of 4 would wrap to 4 bytes.
        if (uint.MaxValue / _Sz < _Count)
        {
            ThrowBadAlloc();
        }
        void* ptr;
        uint num = _Count * _Sz;
        // Blocks below 4096 bytes, or callers passing false, go straight to @new and can be
        // released with a plain delete.
        if (_Try_aligned_allocation && 4096u <= num)
        {
            uint num2;
            uint num3 = num + 35;
            // Adding the 35-byte pad can wrap when the byte count is near uint.MaxValue; a wrapped
            // sum is no larger than the original, so it is treated as a bad allocation.
            if (num3 <= num)
            {
                ThrowBadAlloc();
            }
            num2 = (uint)@new(num3);
            if (num2 == 0)
            {
                _invalid_parameter_noinfo_noreturn();
            }
            // Over-allocating by 35 bytes lets the result be rounded up to a 32-byte boundary and
            // still leave at least 4 bytes below it. For example, a raw block at 0x1004 gives
            // (0x1004 + 35) & ~31 = 0x1020; the raw address is stored in the 4 bytes just below
            // the aligned pointer so Deallocate can recover it.
            ptr = (void*)((num2 + 35) & 0xFFFFFFE0u);
            *(int*)((byte*)ptr - 4) = (int)num2;
        }
        else
        {
            // Small blocks carry no hidden header, so Deallocate must not look below their
            // pointer; its size threshold keeps it from doing so.
            ptr = @new(num);
            if (null == ptr)
            {
                _invalid_parameter_noinfo_noreturn();
            }
        }
        return ptr;
    }

    static unsafe void Deallocate(void* _Ptr, uint _Count, uint _Sz)
    {
        // Uses the same overflow test as Allocate, so a count and size that could not have been
        // allocated are refused here too.
        if (_Count > uint.MaxValue / _Sz)
        {
            _invalid_parameter_noinfo_noreturn();
        }
        // Must use the same 4096-byte threshold as Allocate. Blocks at or above it were
        // over-aligned, so the real start sits in the word just below the pointer, and it has to
        // be checked before it is freed.
        if (4096u <= _Count * _Sz)
        {
            if (((uint)_Ptr & 0x1Fu) != 0)
            {
                _invalid_parameter_noinfo_noreturn();
            }
            // For example, an aligned pointer of 0x1020 with a stored raw address of 0x1004 gives
            // a distance of 28, which passes both range checks.
            uint num = *(uint*)((byte*)_Ptr - 4);
            if (!(num < (uint)_Ptr))
            {
                _invalid_parameter_noinfo_noreturn();
            }
            // The distance back to the raw block must lie between 4 and 35 bytes, the only range
            // the aligned path in Allocate can produce. Any other distance means the pointer did
            // not come from that path.
            uint num2 = (uint)_Ptr - num;
            if (4u > num2)
            {
                _invalid_parameter_noinfo_noreturn();
            }
            if (num2 > 35u)
            {
                _invalid_parameter_noinfo_noreturn();
            }
            // The raw block address replaces the aligned one, so delete receives exactly what @new
            // returned.
            _Ptr = (void*)num;
        }
        delete(_Ptr);
    }

    /// <summary>
    /// Forwards both arguments unchanged and returns the native result, non-zero on success in the
    /// Windows convention.
    /// </summary>
    static unsafe int CreateDirectory(char* lpPathName, _SECURITY_ATTRIBUTES* lpSecurityAttributes)
    {
        return CreateDirectoryW(lpPathName, lpSecurityAttributes);
    }

    static unsafe void RegisterAtExit()
    {
        // Registers the address of acv through _atexit_m; the return value is discarded.
        _atexit_m(&acv);
    }

    /// <summary>
    /// Always throws; the message names the nested failure, and both exceptions are kept on the
    /// thrown object.
    /// </summary>
    static void ThrowNestedModuleLoadException(Exception innerException, Exception nestedException)
    {
        throw new b.ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
    }

    static void ThrowModuleLoadException(string errorMessage)
    {
        throw new b.ModuleLoadException(errorMessage);
    }

    static void ThrowModuleLoadException(string errorMessage, Exception innerException)
    {
        throw new b.ModuleLoadException(errorMessage, innerException);
    }

    /// <summary>
    /// The handler is added to the handler list of b.ModuleUninitializer; InitializeUninitializer
    /// uses this to hook DomainUnload.
    /// </summary>
    static void RegisterModuleUninitializer(System.EventHandler handler)
    {
        b.ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
    }

    [SecuritySafeCritical]
    static unsafe Guid ToGuid(_GUID* guid)
    {
        // Builds the managed Guid from the native 16-byte layout: a 4-byte field, two 2-byte
        // fields, then 8 single bytes.
        return new Guid(*(uint*)guid, *(ushort*)((byte*)guid + 4), *(ushort*)((byte*)guid + 6), *((byte*)guid + 8), *((byte*)guid + 9), *((byte*)guid + 10), *((byte*)guid + 11), *((byte*)guid + 12), *((byte*)guid + 13), *((byte*)guid + 14), *((byte*)guid + 15));
    }

    /// <summary>
    /// The reason value 1 and below both report false; only a value of 2 or more reports true.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    static bool __scrt_is_safe_for_managed_code()
    {
        int result;
        // Managed code may run only once the recorded native DllMain reason is greater than 1.
        if (__scrt_native_dllmain_reason > 1u)
        {
            result = 1;
        }
        else
        {
            result = 0;
        }
        return result != 0;
    }

    [SecuritySafeCritical]
    static unsafe int __scrt_wrapped_entry_point(void* cookie)
    {
        // This entry point does no work and always returns 0.
        GC.KeepAlive(int.MaxValue);
        return 0;
    }

    [SecuritySafeCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    static bool IsInitializationRequired()
    {
        // Because && binds tighter than ||, the native startup-state test applies only to the adf
        // branch; ade() with px false is enough on its own.
        int result;
        // Initialisation is needed when either startup path is active but not yet done, and native
        // startup has not begun.
        if (ade() && !px || adf() && !qe && __scrt_current_native_startup_state == default(__scrt_native_startup_state))
        {
            result = 1;
        }
        else
        {
            result = 0;
        }
        return (byte)result != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    static bool GetInitializationFlag()
    {
        // Returns pv as it stands, without taking the lock or reading any other startup flag.
        return pv;
    }

    /// <summary>
    /// Each Reset method writes zero or the default Progress value into one field and touches
    /// nothing else.
    /// </summary>
    static void ResetModuleInitialized()
    {
        moduleInitialized = 0;
    }

    static void ResetModuleUninitialized()
    {
        moduleUninitialized = 0;
    }

    static void ResetInitializedNativeFromCctor()
    {
        initializedNativeFromCctor = false;
    }

    static void ResetInitializedPerAppDomain()
    {
        initializedPerAppDomain = default(b.Progress);
    }

    static void ResetInitializedPerProcess()
    {
        initializedPerProcess = default(b.Progress);
    }

    static void ResetInitializedVtables()
    {
        initializedVtables = default(b.Progress);
    }

    static void ResetInitializedNative()
    {
        initializedNative = default(b.Progress);
    }

    [SecuritySafeCritical]
    static unsafe void InitializeDefaultAppDomain(b.LanguageSupport* _This)
    {
        // The message is set before adi runs, so an exception from adi surfaces in Initialize with
        // this text.
        SetErrorMessage((gn*)_This, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        adi();
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    static unsafe void InitializeUninitializer(b.LanguageSupport* _This)
    {
        // Registering DomainUnload here is what makes the unload path run later; the message
        // covers a failure during the registration itself.
        SetErrorMessage((gn*)_This, "The C++ module failed to load during registration for the unload events.\n");
        RegisterModuleUninitializer(new EventHandler(DomainUnload));
    }

    [SecurityCritical]
    static void RunAppExitCallback()
    {
        // Invoked by both DomainUnload and Cleanup before any final teardown.
        _app_exit_callback();
    }

    [SecurityCritical]
    static unsafe int ExitCallback(void* cookie)
    {
        // _exit_callback runs before any flag is cleared.
        _exit_callback();
        // Clears the startup flags so a later load can initialise again. The C runtime exit runs
        // only if it was started here.
        px = false;
        if (qb)
        {
            _cexit();
            __scrt_current_native_startup_state = default(__scrt_native_startup_state);
            qb = false;
        }
        qe = false;
        return 0;
    }

    [PrePrepareMethod]
    [SecurityCritical]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    static void DomainUnload(object A_0, EventArgs A_1)
    {
        // The Exchange makes uninitialisation run at most once even if the unload event fires
        // repeatedly. It only proceeds once initialisation has been marked complete.
        if (moduleInitialized != 0 && Interlocked.Exchange(ref moduleUninitialized, 1) == 0)
        {
            // Only the last module instance to leave, when the shared counter reaches zero, runs
            // the final native teardown. The app-domain exit callbacks run for every instance.
            bool flag = Interlocked.Decrement(ref py) == 0;
            // Runs before adz, so the per-domain callbacks complete even when this is the last
            // instance and final teardown follows.
            RunAppExitCallback();
            if (flag)
            {
                adz();
            }
        }
    }

    /// <summary>
    /// Undoes the counter increment from Initialize after a failed load. Any exception here is
    /// passed to ThrowNestedModuleLoadException, which always throws, so a failing Cleanup never
    /// returns normally.
    /// </summary>
    [SecurityCritical]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [DebuggerStepThrough]
    static unsafe void Cleanup(b.LanguageSupport* _This, Exception innerException)
    {
        try
        {
            bool flag = Interlocked.Decrement(ref py) == 0;
            RunAppExitCallback();
            if (flag)
            {
                adz();
            }
        }
        catch (Exception e)
        {
            ThrowNestedModuleLoadException(innerException, e);
        }
    }

    [SecurityCritical]
    static unsafe b.LanguageSupport* ConstructLanguageSupport(b.LanguageSupport* _This)
    {
        // The handle slot must exist before any SetErrorMessage or GetErrorMessage call, since
        // both read it from the first word.
        AllocateHandle((gn*)_This);
        return _This;
    }

    [SecurityCritical]
    static unsafe void DestroyLanguageSupport(b.LanguageSupport* _This)
    {
        // Must run only once per construction, because FreeHandle frees the handle and then zeroes
        // the slot.
        FreeHandle((gn*)_This);
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    static unsafe void Initialize(b.LanguageSupport* _This)
    {
        bool flag = false;
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            // The message in the handle is what the load exception reports if a later step throws;
            // each initialisation stage overwrites it with its own text.
            SetErrorMessage((gn*)_This, "The C++ module failed to load.\n");
            // The increment sits in a constrained finally block so it cannot be interrupted
            // halfway. The flag then tells the catch whether the counter must be undone by
            // Cleanup.
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
            }
            finally
            {
                Interlocked.Increment(ref py);
                flag = true;
            }
            // All further start-up work happens inside adw; an exception from it reaches the catch
            // below with the counter already raised.
            adw(_This);
        }
        catch (Exception innerException)
        {
            if (flag)
            {
                Cleanup(_This, innerException);
            }
            // Cleanup runs before the rethrow, and it wraps any failure of its own together with
            // the original exception.
            ThrowModuleLoadException(GetErrorMessage((gn*)_This), innerException);
        }
    }

    /// <summary>
    /// The cast assumes the target is a string or null; SetErrorMessage stores only strings.
    /// </summary>
    [SecuritySafeCritical]
    static unsafe string GetErrorMessage(gn* _This)
    {
        // The first 4 bytes of the object hold a GCHandle stored as a 32-bit integer, written by
        // AllocateHandle.
        return (string)GCHandle.FromIntPtr(new IntPtr(*(int*)_This)).Target;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    static unsafe gn* SetErrorMessage(gn* _This, string initializerValue)
    {
        // GCHandle is a struct, but setting Target writes into the runtime's handle table, so the
        // new message is visible through the stored value.
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(int*)_This));
        handle.Target = initializerValue;
        return _This;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    static unsafe void FreeHandle(gn* _This)
    {
        // Zeroing the word after Free leaves a zero slot instead of a freed handle value.
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(int*)_This));
        handle.Free();
        *(int*)_This = 0;
    }

    [SecuritySafeCritical]
    [DebuggerStepThrough]
    static unsafe gn* AllocateHandle(gn* _This)
    {
        *(int*)_This = GCHandle.ToIntPtr(GCHandle.Alloc(null)).ToInt32();
        return _This;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    static unsafe ValueType GetLockHandle()
    {
        // Returns null when no lock has been created.
        return (!(lockHandle == null)) ? ((ValueType)GCHandle.FromIntPtr(new IntPtr(lockHandle))) : null;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    static unsafe void SetLock(object value)
    {
        // Clears the old handle before storing the new lock object.
        lockHandle = null;
        // ael receives the new object after lockHandle has been cleared.
        ael(value);
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    static bool IsLockInitialized()
    {
        int result;
        // The lock counts as initialised exactly when aem returns a non-null object.
        if (aem() != null)
        {
            result = 1;
        }
        else
        {
            result = 0;
        }
        return (byte)result != 0;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    static void AddLockReference()
    {
        // The first reference creates the lock object and resets the count, so the count always
        // starts from 1 for a new lock.
        if (!IsLockInitialized())
        {
            SetLock(new object());
            lockRefCount = 0;
        }
        lockRefCount++;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    static void RemoveLockReference()
    {
        // Calling this more times than AddLockReference drives the count below zero, and then aen
        // is not called.
        lockRefCount--;
        // When the count drops to zero the lock is released; EnterLock and ExitLock must not be
        // called after that.
        if (lockRefCount == 0)
        {
            aen();
        }
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    static void EnterLock()
    {
        // Monitor.Enter is called on whatever aem returns, so this must only run while the lock
        // exists; TryEnterLock checks that first.
        Monitor.Enter(aem());
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    static void ExitLock()
    {
        Monitor.Exit(aem());
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    static bool TryEnterLock()
    {
        // Returns false without blocking when no lock exists, so callers know whether TryExitLock
        // will have something to release.
        bool result = false;
        if (IsLockInitialized())
        {
            EnterLock();
            result = true;
        }
        return result;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    static bool TryExitLock()
    {
        bool result = false;
        if (IsLockInitialized())
        {
            ExitLock();
            result = true;
        }
        return result;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    static bool InitializeLock()
    {
        // Returns whether a lock exists after the reference is added, which the exit-list
        // initialisers test against true.
        AddLockReference();
        return IsLockInitialized();
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    static void UninitializeLock()
    {
        RemoveLockReference();
    }

    /// <summary>
    /// The capacity, encoded end and encoded begin are passed by pointer, so one routine can serve
    /// any exit list whose three values are laid out this way.
    /// </summary>
    [SecurityCritical]
    static unsafe int _atexit_helper(delegate*<void> func, uint* __pexit_list_size, delegate*<void>** __ponexitend_e, delegate*<void>** __ponexitbegin_e)
    {
        bool flag = true;
        delegate*<void> registered = null;
        // A null function is refused before the lock is touched.
        if (func == null)
        {
            return -1;
        }
        // Registration happens only while the lock exists. Without it the function returns -1 and
        // nothing is stored.
        if (TryEnterLock() == flag)
        {
            try
            {
                try
                {
                    // The begin and end pointers are kept encoded with EncodePointer and must be
                    // decoded before use and re-encoded after every change.
                    delegate*<void>* begin = (delegate*<void>*)DecodePointer(*__ponexitbegin_e);
                    delegate*<void>* end = (delegate*<void>*)DecodePointer(*__ponexitend_e);
                    int used = (int)((byte*)end - (byte*)begin);
                    // Grows the list when the slots already used, counted from the byte distance
                    // divided by 4, reach the capacity minus one. The new byte size is the old
                    // size plus min(old size, 2048) bytes; for example, 32 slots (128 bytes)
                    // become 256 bytes.
                    if (*__pexit_list_size - 1 < (uint)used >> 2)
                    {
                        // For example, with a capacity of 32 the 32nd registration fits, since 31
                        // < 31 is false, while the 33rd finds 32 slots used and triggers growth.
                        try
                        {
                            uint bytes = *__pexit_list_size * 4;
                            uint increase = bytes < 2048u ? bytes : 2048u;
                            IntPtr block = Marshal.ReAllocHGlobal(new IntPtr(begin), new IntPtr((int)(bytes + increase)));
                            end = (delegate*<void>*)((byte*)block.ToPointer() + used);
                            begin = (delegate*<void>*)block.ToPointer();
                            uint size = *__pexit_list_size;
                            // The recorded capacity grows by min(size, 512) slots, matching the
                            // byte growth above only while size * 4 stays under 2048. For example,
                            // 32 slots become 64.
                            uint growth = 512u < size ? 512u : size;
                            *__pexit_list_size = size + growth;
                        }
                        catch (OutOfMemoryException)
                        {
                            // Fallback growth adds only 8 bytes, two slots; for example, 32 slots
                            // are reallocated to 136 bytes and the capacity becomes 34.
                            IntPtr block = Marshal.ReAllocHGlobal(new IntPtr(begin), new IntPtr((int)(*__pexit_list_size * 4 + 8)));
                            end = (delegate*<void>*)((byte*)block.ToPointer() + ((byte*)end - (byte*)begin));
                            begin = (delegate*<void>*)block.ToPointer();
                            *__pexit_list_size = *__pexit_list_size + 2;
                        }
                    }
                    *end = func;
                    end = end + 1;
                    registered = func;
                    *__ponexitbegin_e = (delegate*<void>*)EncodePointer(begin);
                    *__ponexitend_e = (delegate*<void>*)EncodePointer(end);
                }
                catch (OutOfMemoryException)
                {
                }
            }
            finally
            {
                // The lock is released in finally, so an exception inside the registration cannot
                // leave it held.
                TryExitLock();
            }
            // registered is set only after the store has succeeded, so a swallowed
            // OutOfMemoryException still reports failure.
            if (registered != null)
            {
                return 0;
            }
        }
        return -1;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    static unsafe int _initatexit_m()
    {
        bool flag = true;
        int result = 0;
        // The table is allocated only if the lock exists, and the return value tells the caller
        // which case occurred.
        if (InitializeLock() == flag)
        {
            // The initial table holds 128 bytes, which is 32 four-byte entries, matching the size
            // of 32 recorded next to it.
            IntPtr intPtr = Marshal.AllocHGlobal(128);
            // qs is given the same encoded value as qo, so the new list starts empty with begin
            // equal to end.
            qo = (delegate*<void>*)EncodePointer(intPtr.ToPointer());
            qs = qo;
            qp = 32u;
            result = 1;
        }
        return result;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    static unsafe int _initatexit_app_domain()
    {
        bool flag = true;
        if (InitializeLock() == flag)
        {
            IntPtr intPtr = Marshal.AllocHGlobal(128);
            __onexitbegin_app_domain = (delegate*<void>*)EncodePointer(intPtr.ToPointer());
            // Begin and end start equal, so _atexit_helper measures zero used slots on its first
            // call.
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 32u;
        }
        // Returns 1 even when the lock could not be initialised, unlike _initatexit_m, which
        // returns 0 in that case.
        return 1;
    }

    [DebuggerStepThrough]
    static System.ModuleHandle GetModuleHandle()
    {
        // The handle is that of the module containing b.ThisModule; ResolveMethod resolves tokens
        // against it.
        return typeof(b.ThisModule).Module.ModuleHandle;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    static unsafe delegate*<void*> ResolveMethod(delegate*<void*> methodToken)
    {
        // The method token is passed as the function pointer value and converted to an int
        // metadata token, which is resolved against this module.
        return (delegate*<void*>)GetModuleHandle().ResolveMethodHandle((int)methodToken).GetFunctionPointer().ToPointer();
    }
}
