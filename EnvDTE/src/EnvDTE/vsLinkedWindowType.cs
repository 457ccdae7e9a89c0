/*
 * Values for how CreateLinkedWindowFrame joins two windows. Tabbed is 1, although it is declared
 * last.
 */
namespace EnvDTE {
    using System;
    using System.Runtime.InteropServices;

    
    [Guid("539F9C17-DB5F-421D-B02B-07BCF9FAA92F")]
    public enum vsLinkedWindowType
    {
        vsLinkedWindowTypeDocked = 0,
        vsLinkedWindowTypeVertical = 2,
        vsLinkedWindowTypeHorizontal = 3,
        vsLinkedWindowTypeTabbed = 1
    }
}
