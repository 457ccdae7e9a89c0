/*
 * Declares the host's COM window collection, which callers enumerate, index with Item, or size
 * with Count; each window comes back as a Window interface.
 */
namespace EnvDTE {
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.InteropServices;


    /// <summary>
    /// Enumerable window list; Item is the default member at DispId 0.
    /// </summary>
    [ComImport]
    [Guid("2294311A-B7BC-4789-B365-1C15FF2CD17C")]
    [DefaultMember("Item")]
    public interface Windows : System.Collections.IEnumerable {
        
        /// <summary>
        /// The index is marshalled as a VARIANT, so it is declared as object rather than a fixed
        /// type.
        /// </summary>
        [DispId(0)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Window Item([In()] [MarshalAs(UnmanagedType.Struct)] object index);
        
        [DispId(201)]
        int Count {
            [DispId(201)]
            get;
        }
    }
}
