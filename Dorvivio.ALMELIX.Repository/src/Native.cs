namespace Dorvivio.ALMELIX.Repository
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Turns what the native repository API hands back into managed values: the status pointer
    /// every entry point returns, the data blocks behind its out pointers and its messages.
    /// </summary>
    internal static class Native
    {
        /// <summary>
        /// Error kinds of the native ApiError, see stubs/itpmdkapi/itpmdkapi.h.
        /// </summary>
        private enum ErrorKind
        {
            Failure = 0,
            NotFound = 1,
            Forbidden = 2,
            Invalid = 3,
            Unauthorized = 4,
            SemanticallyInvalid = 5,
            Argument = 6
        }

        /// <summary>
        /// A zero status means success. Any other status points to a native ApiError, which is
        /// freed here and thrown as a DataException of the matching category.
        /// </summary>
        internal static void HandleError(IntPtr status)
        {
            if (status == IntPtr.Zero)
            {
                return;
            }
            ApiError error = (ApiError)Marshal.PtrToStructure(status, typeof(ApiError));
            NativeMethods.ITPMDKAPI_FreeMsg(status);
            throw new DataException(error.Id, error.Text, Category((ErrorKind)error.Kind));
        }

        private static DataExceptionCategory Category(ErrorKind kind)
        {
            switch (kind)
            {
                case ErrorKind.NotFound:
                    return DataExceptionCategory.NO_SUCH_RESOURCE;
                case ErrorKind.Forbidden:
                    return DataExceptionCategory.OPERATION_FORBIDDEN;
                case ErrorKind.Invalid:
                    return DataExceptionCategory.INVALID;
                case ErrorKind.Unauthorized:
                    return DataExceptionCategory.UNAUTHORIZED;
                case ErrorKind.SemanticallyInvalid:
                    return DataExceptionCategory.SEMANTICALLY_INVALID;
                case ErrorKind.Argument:
                    return DataExceptionCategory.Argument;
                default:
                    return DataExceptionCategory.GENERAL_FAILURE;
            }
        }

        /// <summary>
        /// Reads one structure from a data block of the session and frees the block.
        /// </summary>
        internal static T Read<T>(IntPtr session, IntPtr data)
        {
            try
            {
                return (T)Marshal.PtrToStructure(data, typeof(T));
            }
            finally
            {
                NativeMethods.ITPMDKAPI_FreeData(session, data);
            }
        }

        /// <summary>
        /// Reads count structures laid out one after the other and frees the block.
        /// </summary>
        internal static List<T> ReadArray<T>(IntPtr session, uint count, IntPtr data)
        {
            List<T> result = new List<T>();
            if (data == IntPtr.Zero)
            {
                return result;
            }
            try
            {
                int size = Marshal.SizeOf(typeof(T));
                for (int i = 0; i < count; i++)
                {
                    result.Add((T)Marshal.PtrToStructure(new IntPtr(data.ToInt64() + (long)i * size), typeof(T)));
                }
                return result;
            }
            finally
            {
                NativeMethods.ITPMDKAPI_FreeData(session, data);
            }
        }

        /// <summary>
        /// Turns a native message (UTF-16 text) into a text message and frees it; null stays null.
        /// </summary>
        internal static Message ReadMessage(IntPtr message)
        {
            if (message == IntPtr.Zero)
            {
                return null;
            }
            try
            {
                return Message.CreateMessage(Marshal.PtrToStringUni(message));
            }
            finally
            {
                NativeMethods.ITPMDKAPI_FreeMsg(message);
            }
        }

        /// <summary>
        /// Copies bytes into a DataBuffer in unmanaged memory; release it with FreeBuffer.
        /// </summary>
        internal static DataBuffer ToBuffer(byte[] bytes)
        {
            DataBuffer buffer = new DataBuffer();
            buffer.Size = bytes == null ? 0u : (uint)bytes.Length;
            buffer.Data = Marshal.AllocHGlobal((int)Math.Max(buffer.Size, 1u));
            if (buffer.Size > 0)
            {
                Marshal.Copy(bytes, 0, buffer.Data, bytes.Length);
            }
            return buffer;
        }

        internal static void FreeBuffer(DataBuffer buffer)
        {
            Marshal.FreeHGlobal(buffer.Data);
        }

        internal static byte[] FromBuffer(DataBuffer buffer)
        {
            byte[] bytes = new byte[buffer.Size];
            if (buffer.Size > 0)
            {
                Marshal.Copy(buffer.Data, bytes, 0, bytes.Length);
            }
            return bytes;
        }

        /// <summary>
        /// Lays out object references in unmanaged memory, as the clipboard and changeset calls
        /// take them; release with Marshal.FreeHGlobal.
        /// </summary>
        internal static IntPtr ToArray(IList<ObjectRef> refs)
        {
            int size = Marshal.SizeOf(typeof(ObjectRef));
            IntPtr block = Marshal.AllocHGlobal(Math.Max(size * refs.Count, 1));
            for (int i = 0; i < refs.Count; i++)
            {
                Marshal.StructureToPtr(refs[i], new IntPtr(block.ToInt64() + (long)i * size), false);
            }
            return block;
        }
    }
}
