/*
 * Bridges native callbacks into managed code and runs the module's load and unload bookkeeping.
 * The CallHandler family copies pending three-float results from a native context back to caller
 * storage, then reads a typed return value at offset 96. The DataCall wrappers push their
 * arguments onto the shared Function.cxt3 context and invoke by name. Thread hooks toggle two flag
 * bytes at offsets 208 and 209 that gate NetHook ticks and reload notices, and Direct3D hooks
 * forward to GTA.Direct3D. The rest tracks a module reference count, exit-callback tables, and a
 * GCHandle slot holding the current load-error message.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Security;
using System.Runtime.ConstrainedExecution;
using System.Security.Permissions;
using System.Threading;

using GameTypes;
using Scripting;
using GTA;
using GTA.Native;

using d;

internal unsafe partial class Module1
{
    /// <summary>
    /// Reads the uint at offset 12 as a count of pending three-float results. For each one it
    /// copies from an inline 16-byte slot into the target named by a 4-byte pointer, then returns
    /// the int at offset 96. With a count of 2, index 1 copies raw+48 to the pointer at raw+20,
    /// then index 0 copies raw+32 to the pointer at raw+16.
    /// </summary>
    internal static unsafe int CallHandler(NativeContext* context)
    {
        byte* raw = (byte*)context;
        while (*(uint*)(raw + 12) > 0)
        {
            // The count is decremented before use, so each slot is handled once and the count ends
            // at zero; a repeat call copies nothing.
            --*(uint*)(raw + 12);

            uint index = *(uint*)(raw + 12);
            var sourceAddr = (float*)(raw + (index + 2) * 16);
            var targetAddr = *(float**)(raw + 16 + index * 4);
            targetAddr[0] = sourceAddr[0];
            targetAddr[1] = sourceAddr[1];
            targetAddr[2] = sourceAddr[2];
        }

        return *(int*)(raw + 96);
    }
    /// <summary>
    /// Same copy-back loop as CallHandler, but the return slot at offset 96 is read as a pointer.
    /// </summary>
    internal static unsafe sbyte* CallHandlerSByte(NativeContext* context)
    {
        byte* raw = (byte*)context;
        while (*(uint*)(raw + 12) > 0)
        {
            --*(uint*)(raw + 12);

            uint index = *(uint*)(raw + 12);
            var sourceAddr = (float*)(raw + (index + 2) * 16);
            var targetAddr = *(float**)(raw + 16 + index * 4);
            targetAddr[0] = sourceAddr[0];
            targetAddr[1] = sourceAddr[1];
            targetAddr[2] = sourceAddr[2];
        }

        return *(sbyte**)(raw + 96);
    }
    /// <summary>
    /// Same copy-back loop; any nonzero byte at offset 96 counts as true.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool CallHandlerBool(NativeContext* context)
    {
        byte* raw = (byte*)context;
        while (*(uint*)(raw + 12) > 0)
        {
            --*(uint*)(raw + 12);

            uint index = *(uint*)(raw + 12);
            var sourceAddr = (float*)(raw + (index + 2) * 16);
            var targetAddr = *(float**)(raw + 16 + index * 4);
            targetAddr[0] = sourceAddr[0];
            targetAddr[1] = sourceAddr[1];
            targetAddr[2] = sourceAddr[2];
        }

        return raw[96] != 0;
    }
    /// <summary>
    /// The three DataCast helpers reinterpret the pointer as the named element type without reading
    /// or converting the data.
    /// </summary>
    internal static unsafe uint* DataCast_SetColor_ptr(void* value)
    {
        return (uint*)value;
    }
    internal static unsafe int* DataCast_TaskGoToCoordAnyMeans_ptr(void* value)
    {
        return (int*)value;
    }
    internal static unsafe bool* DataCast_START_TIMECYCLE_MODIFIER_FADE_IN_ptr(void* value)
    {
        return (bool*)value;
    }
    /// <summary>
    /// The order of the push calls must match the native signature: aln first on the shared
    /// context, then amu for int, aoe for uint and amw for float arguments. ajm is then called with
    /// the name, and amv supplies the int result.
    /// </summary>
    internal static unsafe int DataCall_NativeInvoke_CFX_NATIVE_RETURN_INT9UInt32Int32UInt32UInt32UInt32UInt32UInt32UInt32UInt32UInt32UInt32(sbyte* name, int p1, uint p2, float p3, float p4, float p5, float p6, float p7, float p8, uint p9, uint p10, uint p11, uint p12)
    {
        var context = Function.cxt3;
        aln(context);
        amu(context, p1);
        aoe(context, p2);
        amw(context, p3);
        amw(context, p4);
        amw(context, p5);
        amw(context, p6);
        amw(context, p7);
        amw(context, p8);
        aoe(context, p9);
        aoe(context, p10);
        aoe(context, p11);
        aoe(context, p12);
        ajm(name, context);
        return amv(context);
    }
    /// <summary>
    /// Argument types and order follow the parameter list: amu for int and aoe for uint values. The
    /// int result comes back through amv after ajm.
    /// </summary>
    internal static unsafe int DataCall_NativeInvoke_CFX_NATIVE_RETURN_INT3UInt32Int32UInt32UInt32UInt32UInt32(sbyte* name, int p1, uint p2, int p3, uint p4, uint p5, uint p6, uint p7)
    {
        var context = Function.cxt3;
        aln(context);
        amu(context, p1);
        aoe(context, p2);
        amu(context, p3);
        aoe(context, p4);
        aoe(context, p5);
        aoe(context, p6);
        aoe(context, p7);
        ajm(name, context);
        return amv(context);
    }
    /// <summary>
    /// Same copy-back loop as CallHandler, with the return slot read as uint.
    /// </summary>
    internal static unsafe uint CallHandlerUInt(NativeContext* context)
    {
        byte* raw = (byte*)context;
        while (*(uint*)(raw + 12) > 0)
        {
            --*(uint*)(raw + 12);

            uint index = *(uint*)(raw + 12);
            var sourceAddr = (float*)(raw + (index + 2) * 16);
            var targetAddr = *(float**)(raw + 16 + index * 4);
            targetAddr[0] = sourceAddr[0];
            targetAddr[1] = sourceAddr[1];
            targetAddr[2] = sourceAddr[2];
        }

        return *(uint*)(raw + 96);
    }
    /// <summary>
    /// Pointer argument p10 goes through amx; the others are pushed in parameter order as in the
    /// wrappers above.
    /// </summary>
    internal static unsafe int DataCall_NativeInvoke_CFX_NATIVE_RETURN_INT3UInt32Int32Int32UInt32UInt32(sbyte* name, int p1, int p2, uint p3, float p4, float p5, float p6, float p7, float p8, float p9, int* p10)
    {
        var context = Function.cxt3;
        aln(context);
        amu(context, p1);
        amu(context, p2);
        aoe(context, p3);
        amw(context, p4);
        amw(context, p5);
        amw(context, p6);
        amw(context, p7);
        amw(context, p8);
        amw(context, p9);
        amx(context, p10);
        ajm(name, context);
        return amv(context);
    }
    /// <summary>
    /// Same copy-back loop, with the return slot read as float.
    /// </summary>
    internal static unsafe float CallHandlerFloat(NativeContext* context)
    {
        byte* raw = (byte*)context;
        while (*(uint*)(raw + 12) > 0)
        {
            --*(uint*)(raw + 12);

            uint index = *(uint*)(raw + 12);
            var sourceAddr = (float*)(raw + (index + 2) * 16);
            var targetAddr = *(float**)(raw + 16 + index * 4);
            targetAddr[0] = sourceAddr[0];
            targetAddr[1] = sourceAddr[1];
            targetAddr[2] = sourceAddr[2];
        }

        return *(float*)(raw + 96);
    }
    /// <summary>
    /// Bool arguments p6 and p7 are marshalled as single bytes and pushed through ang, placed
    /// between the float arguments in signature order.
    /// </summary>
    internal static unsafe int DataCall_NativeInvoke_CFX_NATIVE_RETURN_INT3UInt32Single7Boolean2Single(sbyte* name, float p1, float p2, float p3, uint p4, float p5, [MarshalAs(UnmanagedType.U1)] bool p6, [MarshalAs(UnmanagedType.U1)] bool p7, float p8)
    {
        var context = Function.cxt3;
        aln(context);
        amw(context, p1);
        amw(context, p2);
        amw(context, p3);
        aoe(context, p4);
        amw(context, p5);
        ang(context, p6);
        ang(context, p7);
        amw(context, p8);
        ajm(name, context);
        return amv(context);
    }
    internal static unsafe void ResetHandlers(GTA.Direct3DHookNative* self, IDirect3DDevice9* cDevice, _D3DPRESENT_PARAMETERS_* cPresentParameters)
    {
    }
    internal static unsafe void OnDeviceLost(GTA.Direct3DHookNative* self, IDirect3DDevice9* cDevice)
    {
    }
    /// <summary>
    /// Forwards the tick to bgn, treating the startup thread as a NativeThread.
    /// </summary>
    internal static unsafe void SkillProgress_Tick(StartupThreadC* self)
    {
        bgn((NativeThread*)self);
    }
    /// <summary>
    /// Byte 208 gates all NetHook ticking. Byte 209 marks a pending reload and is cleared before
    /// GameReloaded, so the reload notice fires once per set.
    /// </summary>
    internal static unsafe void netHook(StartupThreadC* self)
    {
        byte* state = (byte*)self;
        if (state[208] != 0)
        {
            if (state[209] != 0)
            {
                state[209] = 0;
                NetHook.GameReloaded();
            }
            NetHook.Tick();
        }
    }
    /// <summary>
    /// Sets both flags only after bgo returns, so the next netHook tick reports a reload and then
    /// starts ticking.
    /// </summary>
    internal static unsafe void netHook2(StartupThreadC* self)
    {
        bgo((NativeThread*)self);
        byte* state = (byte*)self;
        state[209] = 1;
        state[208] = 1;
    }
    /// <summary>
    /// Clears the running flag before GameTerminated, so netHook stops ticking even if the
    /// termination handler or bgp raises.
    /// </summary>
    internal static unsafe void IncrementVertexMask(StartupThreadC* self)
    {
        byte* state = (byte*)self;
        state[208] = 0;
        NetHook.GameTerminated();
        bgp((NativeThread*)self);
    }
    /// <summary>
    /// Keeps only bits 4 to 15 of the bgs result; for example 0x12345 becomes 0x2340.
    /// </summary>
    internal static uint GetProcessOffsetAddress()
    {
        return bgs() & 0xFFF0;
    }
    internal static unsafe void QueueUnload(void* thread, void* hmodule)
    {
        bgt((NativeThread*)thread, (HINSTANCE__*)hmodule);
    }
    /// <summary>
    /// Passes the index to bgu as uint, so negative values wrap, and casts the result back to int.
    /// </summary>
    internal static unsafe int IntToSomething(int index)
    {
        return (int)bgu((uint)index);
    }
    /// <summary>
    /// Returns false inside the domain named SHDN_ScriptDomain. It also returns false when this
    /// assembly was loaded from a path starting with %TEMP%\shdn_, compared case-insensitively. Any
    /// other location counts as primary.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool isPrimary()
    {
        if (AppDomain.CurrentDomain.FriendlyName == "SHDN_ScriptDomain")
        {
            return false;
        }
        var location = Assembly.GetExecutingAssembly().Location;
        var path = Environment.ExpandEnvironmentVariables("%TEMP%") + "\\shdn_";
        return !location.StartsWith(path, StringComparison.InvariantCultureIgnoreCase);
    }
    /// <summary>
    /// NetHook is initialized only from the primary copy; a secondary copy returns 0 without
    /// touching it.
    /// </summary>
    internal static unsafe uint ManagedEntryPoint(void* thread)
    {
        var primary = isPrimary();

        if (primary)
        {
            NetHook.Initialize(primary, hModule);
        }

        return 0;
    }
    internal static unsafe uint ManagedEndPoint(void* thread)
    {
        return 0;
    }
    /// <summary>
    /// Runs the same copy-back loop as CallHandler but reads no return value.
    /// </summary>
    internal static unsafe void CHECKNATIVESCRIPTENVIRONMENT(NativeContext2* context)
    {
        byte* raw = (byte*)context;
        while (*(uint*)(raw + 12) > 0)
        {
            --*(uint*)(raw + 12);

            uint index = *(uint*)(raw + 12);
            var sourceAddr = (float*)(raw + (index + 2) * 16);
            var targetAddr = *(float**)(raw + 16 + index * 4);
            targetAddr[0] = sourceAddr[0];
            targetAddr[1] = sourceAddr[1];
            targetAddr[2] = sourceAddr[2];
        }
    }
    /// <summary>
    /// Argument pointers sit in 4-byte slots starting at offset 96; index 2 reads the pointer at
    /// offset 104.
    /// </summary>
    internal static unsafe byte* GetArgPointer(NativeContext2* context, int index)
    {
        return *(byte**)((byte*)context + 96 + index * 4);
    }
    /// <summary>
    /// Returns the amy result for the name reinterpreted as a signed int.
    /// </summary>
    internal static unsafe int JOAAT(sbyte* name)
    {
        return (int)amy(name);
    }
    /// <summary>
    /// Passes true to CheckDevice before a reset, while the present path passes false.
    /// </summary>
    internal static unsafe void Direct3D_PreResetHandler(GTA.Direct3DHookNative* self, IDirect3DDevice9* cDevice, _D3DPRESENT_PARAMETERS_* cPresentParameters)
    {
        GTA.Direct3D.CheckDevice(cDevice, true);
    }
    internal static unsafe void Direct3D_OnDeviceLostHandler(GTA.Direct3DHookNative* self, IDirect3DDevice9* cDevice)
    {
        GTA.Direct3D.OnDeviceLost();
    }
    /// <summary>
    /// CheckDevice runs before OnRender so rendering sees the device state checked for this frame.
    /// </summary>
    internal static unsafe void Direct3D_OnPresentHandler(GTA.Direct3DHookNative* self, IDirect3DDevice9* cDevice)
    {
        GTA.Direct3D.CheckDevice(cDevice, false);
        GTA.Direct3D.OnRender();
    }
    /// <summary>
    /// Moves the rectangle without resizing it; (10, 20, 30, 40) shifted by (5, -3) gives (15, 17,
    /// 30, 40).
    /// </summary>
    internal static Rectangle AdvanceRect(Rectangle rect, int shiftX, int shiftY)
    {
        var shifted = new Rectangle(rect.X + shiftX, rect.Y + shiftY, rect.Width, rect.Height);
        return shifted;
    }
    /// <summary>
    /// Returns true when the dllmain reason is uint.MaxValue or the vcclrit reason is set.
    /// Otherwise it returns true only for dllmain reasons other than 0 and 1, so reason 1 with
    /// vcclrit at MaxValue gives false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool nativeinit()
    {
        if (__native_dllmain_reason == uint.MaxValue || __native_vcclrit_reason != uint.MaxValue)
        {
            return true;
        }
        return __native_dllmain_reason != 1 && __native_dllmain_reason != 0;
    }
    /// <summary>
    /// Always throws, carrying both the original load failure and the later exception.
    /// </summary>
    internal static void __DefaultConstructorLockCollectedHelper(Exception innerException, Exception nestedException)
    {
        throw new ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
    }
    /// <summary>
    /// Reads the 16-byte COM layout field by field: a uint at 0, ushorts at 4 and 6, then the eight
    /// bytes 8 to 15, in native byte order.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe Guid GuidFromComGuidAsObject(_GUID* guid)
    {
        byte* raw = (byte*)guid;
        Guid guid2 = new Guid(*(uint*)raw, *(ushort*)(raw + 4), *(ushort*)(raw + 6), raw[8], raw[9], raw[10], raw[11], raw[12], raw[13], raw[14], raw[15]);
        return guid2;
    }
    [SecuritySafeCritical]
    internal static unsafe int TraceUnloadCallback(void* cookie)
    {
        GC.KeepAlive(int.MaxValue);
        return 0;
    }
    [SecuritySafeCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool __uninitialize_appdomain_events()
    {
        // True when ajy holds and acb is clear, or when ajz holds, acd is clear and native startup
        // has not begun.
        if ((ajy() && !acb) || (ajz() && !acd && __native_startup_state == __enative_startup_state.__uninitialized))
        {
            return true;
        }
        return false;
    }
    internal static void different_name2()
    {
        abt = 0;
    }
    internal static void different_name3()
    {
        abj = 0;
    }
    internal static void different_name4()
    {
        abo = false;
    }
    internal static void different_name5()
    {
        abw = d.Progress.State.Uninitialized;
    }
    internal static void different_name6()
    {
        abr = d.Progress.State.Uninitialized;
    }
    internal static void different_name7()
    {
        abz = d.Progress.State.Uninitialized;
    }
    internal static void different_name8()
    {
        abm = d.Progress.State.Uninitialized;
    }
    /// <summary>
    /// Records the failure message in the handle slot before calling akb.
    /// </summary>
    [SecurityCritical]
    internal static unsafe void __default_constructor_lock_collected(d.LanguageSupport* gchandle)
    {
        StoreException((bx*)gchandle, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        akb();
    }
    /// <summary>
    /// Stores the failure text first, then registers the (object, EventArgs) overload of
    /// __uninitialize_appdomain_events for module teardown.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void init_appdomain_events_error(d.LanguageSupport* gchandle)
    {
        StoreException((bx*)gchandle, "The C++ module failed to load during registration for the unload events.\n");
        EventHandler eventHandler = __uninitialize_appdomain_events;
        ModuleUninitializer._ModuleUninitializer.AddHandler(eventHandler);
    }
    [SecurityCritical]
    internal static void __uninitialize_collected_call_exit_callback()
    {
        _app_exit_callback();
    }
    /// <summary>
    /// Calls _cexit and resets the native startup state only when ach is set, then clears acb, ach
    /// and acd and always returns 0.
    /// </summary>
    [SecurityCritical]
    internal static unsafe int _uninitialize_exit_callback(void* cookie)
    {
        _exit_callback();
        acb = false;
        if (ach)
        {
            _cexit();
            __native_startup_state = __enative_startup_state.__uninitialized;
            ach = false;
        }
        acd = false;
        return 0;
    }
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [SecurityCritical]
    [PrePrepareMethod]
    internal static void __uninitialize_appdomain_events(object source, EventArgs arguments)
    {
        // The Interlocked.Exchange on abj makes the body run at most once, and only when abt is
        // nonzero. The decrement result is taken before the exit callback so aks runs exactly when
        // this call brought ace to zero.
        if (abt != 0 && Interlocked.Exchange(ref abj, 1) == 0)
        {
            bool flag = Interlocked.Decrement(ref ace) == 0;
            _app_exit_callback();
            if (flag)
            {
                aks();
            }
        }
    }
    [DebuggerStepThrough]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [SecurityCritical]
    internal static unsafe void unload_uninitialize_with_error_exit(d.LanguageSupport* gchandle, Exception innerException)
    {
        // Undoes the increment made in init_with_returnval_seh. If cleanup itself throws, both
        // exceptions are rethrown together through __DefaultConstructorLockCollectedHelper.
        try
        {
            bool flag = Interlocked.Decrement(ref ace) == 0;
            __uninitialize_collected_call_exit_callback();
            if (flag)
            {
                aks();
            }
        }
        catch (Exception nestedException)
        {
            __DefaultConstructorLockCollectedHelper(innerException, nestedException);
        }
    }
    [SecurityCritical]
    internal static unsafe d.LanguageSupport* acreleaseptr(d.LanguageSupport* gchandle)
    {
        CreateManagedType((bx*)gchandle);
        return gchandle;
    }
    [SecurityCritical]
    internal static unsafe void releasehandle(d.LanguageSupport* gchandle)
    {
        ReleaseManagedType((bx*)gchandle);
    }
    [SecurityCritical]
    [DebuggerStepThrough]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal static unsafe void init_with_returnval_seh(d.LanguageSupport* gchandle)
    {
        // The default message is stored before akp runs, so RetrieveException has text if
        // initialization fails. The increment and flag sit in a finally block, which a thread
        // abort cannot interrupt, so cleanup runs only when the increment happened.
        bool flag = false;
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            StoreException((bx*)gchandle, "The C++ module failed to load.\n");
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
            }
            finally
            {
                Interlocked.Increment(ref ace);
                flag = true;
            }
            akp(gchandle);
        }
        catch (Exception innerException)
        {
            if (flag)
            {
                unload_uninitialize_with_error_exit(gchandle, innerException);
            }
            // Wraps the failure as a ModuleLoadException carrying whatever message was last stored
            // in the handle slot.
            throw new ModuleLoadException(RetrieveException((bx*)gchandle), innerException);
        }
    }
    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal static unsafe bx* CreateManagedType(bx* gchandle)
    {
        IntPtr value = (IntPtr)GCHandle.Alloc(null);
        *(int*)gchandle = (int)value.ToPointer();
        return gchandle;
    }
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void ReleaseManagedType(bx* gchandle)
    {
        IntPtr value = new IntPtr(*(int*)gchandle);
        GCHandle gCHandle = (GCHandle)value;
        gCHandle.Free();
        *(int*)gchandle = 0;
    }
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe bx* StoreException(bx* gchandle, string t)
    {
        IntPtr value = new IntPtr(*(int*)gchandle);
        GCHandle gCHandle = (GCHandle)value;
        gCHandle.Target = t;
        return gchandle;
    }
    [SecuritySafeCritical]
    internal static unsafe string RetrieveException(bx* gchandle)
    {
        IntPtr value = new IntPtr(*(int*)gchandle);
        GCHandle gCHandle = (GCHandle)value;
        return (string)gCHandle.Target;
    }
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe ValueType ReturnThis()
    {
        if (aco != null)
        {
            IntPtr value = new IntPtr(aco);
            return (ValueType)GCHandle.FromIntPtr(value);
        }
        return null;
    }
    [SecuritySafeCritical]
    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool __managed_module_instance_set()
    {
        return (alf() != null);
    }
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void AllocateIfNotSetAndIncrement()
    {
        if (!__managed_module_instance_set())
        {
            aco = null;
            ale(new object());
            acp = 0;
        }
        acp++;
    }
    [SecurityCritical]
    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IncrementModuleCount()
    {
        AllocateIfNotSetAndIncrement();
        return __managed_module_instance_set();
    }
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static void DecrementModuleCount()
    {
        acp--;
        if (acp == 0)
        {
            alg();
        }
    }
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe int _initatexit_m()
    {
        bool value = true;
        int result = 0;
        if (IncrementModuleCount() == value)
        {
            IntPtr intPtr = Marshal.AllocHGlobal(128);
            acm = (delegate*<void>*)EncodePointer(intPtr.ToPointer());
            acn = acm;
            acl = 32;
            result = 1;
        }
        return result;
    }
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe int _initatexit_app_domain()
    {
        bool value = true;
        if (IncrementModuleCount() == value)
        {
            IntPtr intPtr = Marshal.AllocHGlobal(128);
            __onexitbegin_app_domain = (delegate*<void>*)EncodePointer(intPtr.ToPointer());
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 32;
        }
        return 1;
    }
    [DebuggerStepThrough]
    internal static ModuleHandle get_ModuleHandle()
    {
        return typeof(ThisModule).Module.ModuleHandle;
    }
    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static delegate*<void*> __MethodToPointer(delegate*<void*> methodToken)
    {
        IntPtr functionPointer;
        {
            RuntimeMethodHandle runtimeMethodHandle;
            ModuleHandle moduleHandle = get_ModuleHandle();
            runtimeMethodHandle = moduleHandle.ResolveMethodHandle((int)(void*)methodToken);
            functionPointer = runtimeMethodHandle.GetFunctionPointer();
        }
        return (delegate*<void*>)(void*)functionPointer;
    }
}
