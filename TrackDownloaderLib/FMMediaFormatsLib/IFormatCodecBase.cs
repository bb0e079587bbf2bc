/*
 * COM interface, extending IFormatBase, for a codec format: a read/write integer flag for using
 * extra data and a call that returns that extra data as a VARIANT.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace FMMediaFormatsLib
{
    [TypeIdentifier()]
    [Guid("0E6A82FB-E403-482F-9793-14E96FBEF369")]
    [ComImport()]
    public interface IFormatCodecBase : IFormatBase
    {
        [DispId(105)]
        int IsUseExtraData
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(105)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(105)]
            [param: In()]
            set;
        }

        /// <summary>
        /// The VARIANT result reaches managed callers as a boxed object.
        /// </summary>
        [DispId(106)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Struct)]
        Object GetExtraData();
    }
}
