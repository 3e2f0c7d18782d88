/*
 * Delegate signatures for messages passed between managed and native code. Most of them take a
 * ulong object id and a function name marshalled as an ANSI C string. They then differ in their
 * payload, which is a string, an int result, a struct pointer, or pointer-and-size buffers.
 */
using System;
using System.Runtime.InteropServices;

namespace GCloud
{
    /// <summary>
    /// All three arguments are raw native pointers, so any string conversion is left to the
    /// receiver.
    /// </summary>
    internal delegate void UnitySendMessageDelegate(IntPtr obj, IntPtr method, IntPtr msg);

    internal delegate void TXPerformSelectorDelegate(IntPtr selector);

    internal delegate void ApolloSendMessageDelegate(ulong objectId, [MarshalAs(UnmanagedType.LPStr)] string function, [MarshalAs(UnmanagedType.LPStr)] string param);
    internal delegate void ApolloSendResultDelegate(ulong objectId, [MarshalAs(UnmanagedType.LPStr)] string function, int result);
    internal delegate void ApolloSendStructDelegate(ulong objectId, [MarshalAs(UnmanagedType.LPStr)] string function, IntPtr param);
    /// <summary>
    /// A pointer alone carries no length, so size must bound any copy of the result block.
    /// </summary>
    internal delegate void ApolloSendResultStructDelegate(ulong objectId, [MarshalAs(UnmanagedType.LPStr)] string function, IntPtr resultBuffer, int size);
    internal delegate void ApolloSendResultBufferDelegate(ulong objectId, [MarshalAs(UnmanagedType.LPStr)] string function, int result, IntPtr buffer, int size);
    internal delegate void ApolloSendBufferDelegate(ulong objectId, [MarshalAs(UnmanagedType.LPStr)] string function, IntPtr buffer, int size);
    /// <summary>
    /// Carries two separate pointer-and-size pairs, one for a result block and one for a data
    /// buffer.
    /// </summary>
    internal delegate void ApolloSendResultStructBufferDelegate(ulong objectId, [MarshalAs(UnmanagedType.LPStr)] string function, IntPtr resultBuffer, int resultSize, IntPtr buffer, int size);
}
