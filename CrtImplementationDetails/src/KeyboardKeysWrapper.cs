/*
 * Wraps a natively allocated keyboard-key table and translates between key definition ids, HID
 * page/id pairs and make codes, returning key names as managed strings. The constructor allocates
 * and builds the table once and stores the pointer in m_pKK. Every lookup reads that pointer and
 * returns an empty string or false when it is null. Otherwise it asks Module1.FindKeyData for a
 * record and reads fields at fixed byte offsets. Dispose(true) passes teardown to
 * ReleaseKeyboardKeys, and ModuleUninitializer keeps a lock-guarded stack of handlers that it runs
 * when the application domain unloads or the process exits.
 */
using System;
using System.Runtime;

public partial class KeyboardKeysWrapper : IDisposable
{
    /// <summary>
    /// The constructor sets this to eLayout_Unknown before building the table, so that is the
    /// layout passed to ConstructKeyboardKeys.
    /// </summary>
    private tKBLayout m_LayoutId;
    /// <summary>
    /// Native table that every lookup goes through; it stays null when allocation returned null,
    /// and each lookup then gives an empty string or false.
    /// </summary>
    private unsafe CRSy3_KeyboardKeys* m_pKK;
    public unsafe KeyboardKeysWrapper()
    {
        m_LayoutId = tKBLayout.eLayout_Unknown;
        m_pKK = null;
        // Allocates a raw 52-byte (0x34) block; construction is a separate step so the block can
        // be freed if construction throws.
        CRSy3_KeyboardKeys* memory = (CRSy3_KeyboardKeys*)Module1.@new(0x34);
        // Set only after construction returns, so the finally block can tell a throw from normal
        // completion.
        bool constructed = false;
        CRSy3_KeyboardKeys* keyboardKeys;
        try
        {
            if (memory != null)
            {
                // Builds the table in place inside the allocated block and returns the pointer
                // that becomes m_pKK.
                keyboardKeys = Module1.ConstructKeyboardKeys(memory, m_LayoutId);
            }
            else
            {
                // A null allocation leaves m_pKK null instead of throwing, which is why each
                // lookup checks for null first.
                keyboardKeys = null;
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                // Runs only when ConstructKeyboardKeys threw; it frees the block with the same
                // 52-byte size it was allocated with, and the exception then leaves the
                // constructor before m_pKK is assigned.
                Module1.delete(memory, 0x34);
            }
        }
        m_pKK = keyboardKeys;
    }

    /// <summary>
    /// Finds the record by key definition id and copies the CString held 4 bytes into that record
    /// into a new managed string; a null table and an unknown id both give string.Empty.
    /// </summary>
    public virtual unsafe string KeyDefIdToKeyName(uint KeyDefId)
    {
        CRSy3_KeyboardKeys* keyboardKeys = m_pKK;
        if ((keyboardKeys == null))
        {
            return string.Empty;
        }
        _sKeyData* keyData = Module1.FindKeyData(keyboardKeys, KeyDefId);
        if ((keyData != null))
        {
            // new string copies characters up to the terminating null, so the returned string no
            // longer depends on the native buffer.
            return new string(Module1.GetStringBuffer((ATL.CString*)((byte*)((IntPtr)keyData) + 4)));
        }
        return string.Empty;
    }

    /// <summary>
    /// Same steps as KeyDefIdToKeyName, but the record is found through the HidPage/HidId overload
    /// of FindKeyData.
    /// </summary>
    public virtual unsafe string HIDToKeyName(ushort HidPage, ushort HidId)
    {
        CRSy3_KeyboardKeys* keyboardKeys = m_pKK;
        if ((keyboardKeys == null))
        {
            return string.Empty;
        }
        _sKeyData* keyData = Module1.FindKeyData(keyboardKeys, HidPage, HidId);
        if ((keyData != null))
        {
            return new string(Module1.GetStringBuffer((ATL.CString*)((byte*)((IntPtr)keyData) + 4)));
        }
        return string.Empty;
    }

    /// <summary>
    /// The extended-key flag, marshalled as one byte, is part of the lookup key together with the
    /// make code.
    /// </summary>
    public virtual unsafe string MakeCodeToKeyName(ushort MakeCode, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bExtendedKey)
    {
        CRSy3_KeyboardKeys* keyboardKeys = m_pKK;
        if ((keyboardKeys == null))
        {
            return string.Empty;
        }
        _sKeyData* keyData = Module1.FindKeyData(keyboardKeys, MakeCode, bExtendedKey);
        if ((keyData != null))
        {
            return new string(Module1.GetStringBuffer((ATL.CString*)((byte*)((IntPtr)keyData) + 4)));
        }
        return string.Empty;
    }

    /// <summary>
    /// Finds the record by make code and extended flag and writes the 16-bit values at byte offsets
    /// 8 and 10 into rHidPage and rHidId; on a false return the ref arguments are left as the
    /// caller passed them.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public virtual unsafe bool MakeCodeToHidPair(ushort MakeCode, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bExtendedKey, ref ushort rHidPage, ref ushort rHidId)
    {
        CRSy3_KeyboardKeys* keyboardKeys = m_pKK;
        if ((keyboardKeys == null))
        {
            return false;
        }
        _sKeyData* keyData = Module1.FindKeyData(keyboardKeys, MakeCode, bExtendedKey);
        if ((keyData == null))
        {
            return false;
        }
        // Read as signed shorts and cast back to ushort, which keeps all 16 bits, e.g. a stored
        // 0xFFFF comes out as 65535.
        rHidPage = ((ushort)(*((short*)((byte*)((IntPtr)keyData) + 8))));
        rHidId = ((ushort)(*((short*)((byte*)((IntPtr)keyData) + 10))));
        return true;
    }

    /// <summary>
    /// Finds the record by HID pair and reads the sub-record 172 bytes into it: its first 16 bits
    /// become rMakeCode, and the byte at offset 2 is a flag that is translated into rExtendedKey.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public virtual unsafe bool HidPairToMakeCode(ushort HidPage, ushort HidId, ref ushort rMakeCode, ref ushort rExtendedKey)
    {
        byte extendedFlag;
        int extendedValue;
        CRSy3_KeyboardKeys* keyboardKeys = m_pKK;
        if ((keyboardKeys == null))
        {
            return false;
        }
        _sKeyData* keyData = Module1.FindKeyData(keyboardKeys, HidPage, HidId);
        if ((keyData == null))
        {
            return false;
        }
        _sKeyData* makeCodeData = ((_sKeyData*)((byte*)((IntPtr)keyData) + 172));
        rMakeCode = ((ushort)(*((short*)makeCodeData)));
        extendedFlag = *((byte*)((byte*)((IntPtr)makeCodeData) + 2));
        // Flag translation: a stored 2 becomes 4, a stored 1 becomes 2, and anything else becomes
        // 0; e.g. a flag byte of 1 gives rExtendedKey = 2.
        if ((extendedFlag == 2))
        {
            extendedValue = 4;
        }
        else if ((extendedFlag == 1))
        {
            extendedValue = 2;
        }
        else
        {
            extendedValue = 0;
        }
        // Only 0, 2 or 4 can reach the caller through this ushort.
        rExtendedKey = ((byte)extendedValue);
        return true;
    }

    /// <summary>
    /// Same lookup and flag translation as the ushort overload, reduced to a bool saying whether
    /// the key is extended.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public virtual unsafe bool HidPairToMakeCode(ushort HidPage, ushort HidId, ref ushort rMakeCode, ref bool rbExtendedKey)
    {
        byte extendedFlag;
        int extendedValue;
        CRSy3_KeyboardKeys* keyboardKeys = m_pKK;
        if ((keyboardKeys == null))
        {
            return false;
        }
        _sKeyData* keyData = Module1.FindKeyData(keyboardKeys, HidPage, HidId);
        if ((keyData == null))
        {
            return false;
        }
        _sKeyData* makeCodeData = ((_sKeyData*)((byte*)((IntPtr)keyData) + 172));
        rMakeCode = ((ushort)(*((short*)makeCodeData)));
        extendedFlag = *((byte*)((byte*)((IntPtr)makeCodeData) + 2));
        if ((extendedFlag == 2))
        {
            extendedValue = 4;
        }
        else if ((extendedFlag == 1))
        {
            extendedValue = 2;
        }
        else
        {
            extendedValue = 0;
        }
        // A flag byte of 1 or 2 gives true and any other value gives false, because the translated
        // value is then 2, 4 or 0.
        rbExtendedKey = ((byte)extendedValue != 0);
        return true;
    }

    /// <summary>
    /// Maps a Contract.Common.Layout id to tKBLayout by comparing against each constant in turn and
    /// returning the first match; ids with no match give eLayout_Unknown, and if two constants
    /// share a value the earlier check wins.
    /// </summary>
    private tKBLayout GetLayoutId(uint WsLayoutId)
    {
        if (WsLayoutId == Contract.Common.Layout.ENGLISH) return tKBLayout.Eng_W;
        if (WsLayoutId == Contract.Common.Layout.GREEK) return tKBLayout.Gre;
        if (WsLayoutId == Contract.Common.Layout.GERMAN) return tKBLayout.Ger;
        if (WsLayoutId == Contract.Common.Layout.FRENCH) return tKBLayout.Fre;
        if (WsLayoutId == Contract.Common.Layout.RUSSIAN) return tKBLayout.Rus;
        if (WsLayoutId == Contract.Common.Layout.UNITEDKINGDOM) return tKBLayout.Eng_UK;
        if (WsLayoutId == Contract.Common.Layout.NORDIC) return tKBLayout.Nordic;
        if (WsLayoutId == Contract.Common.Layout.TRADITIONALCHINESE) return tKBLayout.Trad_Chinese;
        if (WsLayoutId == Contract.Common.Layout.KOREAN) return tKBLayout.Korean;
        if (WsLayoutId == Contract.Common.Layout.TURKISH) return tKBLayout.Turkish;
        if (WsLayoutId == Contract.Common.Layout.THAILAND) return tKBLayout.Thailand;
        if (WsLayoutId == Contract.Common.Layout.JAPANESE) return tKBLayout.Japanese;
        if (WsLayoutId == Contract.Common.Layout.PORTUGUESE_BRAZIL) return tKBLayout.Brazil;
        if (WsLayoutId == Contract.Common.Layout.SPANISH) return tKBLayout.Spanish_Latam;
        if (WsLayoutId == Contract.Common.Layout.SWISS) return tKBLayout.Swiss;
        if (WsLayoutId == Contract.Common.Layout.SPANISH_EUROPEAN) return tKBLayout.Spanish_Europe;
        if (WsLayoutId == Contract.Common.Layout.ITALIAN) return tKBLayout.Italian;
        if (WsLayoutId == Contract.Common.Layout.PORTUGUESE_PORTUGAL) return tKBLayout.Portugal;
        if (WsLayoutId == Contract.Common.Layout.MAC_ENGLISH) return tKBLayout.Mac_English;
        if (WsLayoutId == Contract.Common.Layout.MAC_GREEK) return tKBLayout.Mac_Greek;
        if (WsLayoutId == Contract.Common.Layout.MAC_GERMAN) return tKBLayout.Mac_German;
        if (WsLayoutId == Contract.Common.Layout.MAC_FRENCH) return tKBLayout.Mac_French;
        if (WsLayoutId == Contract.Common.Layout.MAC_RUSSIAN) return tKBLayout.Mac_Russian;
        if (WsLayoutId == Contract.Common.Layout.MAC_UNITEDKINGDOM) return tKBLayout.Mac_UK;
        if (WsLayoutId == Contract.Common.Layout.MAC_NORDIC) return tKBLayout.Mac_Nordic;
        if (WsLayoutId == Contract.Common.Layout.MAC_TRADITIONALCHINESE) return tKBLayout.Mac_TradChinese;
        if (WsLayoutId == Contract.Common.Layout.MAC_KOREAN) return tKBLayout.Mac_Korean;
        if (WsLayoutId == Contract.Common.Layout.MAC_TURKISH) return tKBLayout.Mac_Turkish;
        if (WsLayoutId == Contract.Common.Layout.MAC_THAILAND) return tKBLayout.Mac_Thailand;
        if (WsLayoutId == Contract.Common.Layout.MAC_JAPANESE) return tKBLayout.Mac_Japan;
        if (WsLayoutId == Contract.Common.Layout.MAC_PORTUGUESE_BRAZIL) return tKBLayout.Mac_Brazil;
        if (WsLayoutId == Contract.Common.Layout.MAC_SPANISH) return tKBLayout.Mac_Spanish;
        if (WsLayoutId == Contract.Common.Layout.MAC_SWISS) return tKBLayout.Mac_Swiss;
        if (WsLayoutId == Contract.Common.Layout.MAC_SPANISH_EUROPEAN) return tKBLayout.eLayout_Unknown;
        if (WsLayoutId == Contract.Common.Layout.MAC_ITALIAN) return tKBLayout.Mac_Italian;
        return tKBLayout.eLayout_Unknown;
    }

    /// <summary>
    /// Only the true path, reached from Dispose(), calls ReleaseKeyboardKeys; false does nothing.
    /// </summary>
    protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool A_0)
    {
        if (A_0)
        {
            ReleaseKeyboardKeys();
        }
    }

    public void Dispose()
    {
        Dispose(true);
        // Tells the runtime not to run a finalizer for this instance once the native table has
        // been passed to ReleaseKeyboardKeys.
        GC.SuppressFinalize(this);
    }
}

namespace CrtImplementationDetails
{
    /// <summary>
    /// Holds EventHandler delegates in a Stack, whose enumeration visits the most recently pushed
    /// item first, so handlers run in reverse order of registration.
    /// </summary>
    internal class ModuleUninitializer : System.Collections.Stack
    {
        /// <summary>
        /// Shared by AddHandler and SingletonDomainUnload so that registration and the unload pass
        /// cannot interleave.
        /// </summary>
        private static System.Object @lock;

        [System.Security.SecuritySafeCritical]
        internal void AddHandler(EventHandler handler)
        {
            bool lockTaken = false;
            // Marks the following try/finally as a constrained region, so the finally that
            // releases the lock is prepared ahead of time.
            System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
                // This overload sets lockTaken only once the lock is held, so the finally exits
                // only a lock that was actually entered.
                System.Threading.Monitor.Enter(@lock, ref lockTaken);
                // Prepares the handler ahead of time so it can be invoked later during unload.
                System.Runtime.CompilerServices.RuntimeHelpers.PrepareDelegate(handler);
                Push(handler);
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(@lock);
                }
            }
        }

        /// <summary>
        /// The single instance, created by the static constructor; its private constructor
        /// subscribes the unload handler.
        /// </summary>
        internal static ModuleUninitializer _ModuleUninitializer;

        [System.Security.SecurityCritical()]
        static ModuleUninitializer()
        {
            // The lock is created before the instance, so it exists before any AddHandler call can
            // use it.
            @lock = new object();
            _ModuleUninitializer = new ModuleUninitializer();
        }

        [System.Security.SecuritySafeCritical()]
        private ModuleUninitializer()
        {
            EventHandler handler = new EventHandler(SingletonDomainUnload);
            // The same delegate is attached to both DomainUnload and ProcessExit, so the handlers
            // run however the domain ends.
            AppDomain.CurrentDomain.DomainUnload += handler;
            AppDomain.CurrentDomain.ProcessExit += handler;
        }

        [System.Runtime.ConstrainedExecution.PrePrepareMethod()]
        [System.Security.SecurityCritical()]
        private void SingletonDomainUnload(object source, EventArgs arguments)
        {
            System.Collections.IEnumerator enumerator;
            bool lockTaken = false;
            System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
                System.Threading.Monitor.Enter(@lock, ref lockTaken);
                // Enumerates the stack without popping it, so handlers stay registered after the
                // pass.
                enumerator = GetEnumerator();
                try
                {
                    // Each entry is cast back to EventHandler and called with the event's own
                    // source and arguments; an exception from one handler ends the loop, but the
                    // finally blocks still dispose the enumerator and release the lock.
                    while (enumerator.MoveNext())
                    {
                        ((EventHandler)enumerator.Current).Invoke(source, arguments);
                    }
                }
                finally
                {
                    // The enumerator is disposed only if it implements IDisposable, as a foreach
                    // loop would do.
                    IDisposable disposable = enumerator as IDisposable;
                    if ((disposable != null))
                    {
                        disposable.Dispose();
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(@lock);
                }
            }
        }
    }
}
