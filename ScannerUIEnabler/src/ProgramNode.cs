/*
 * Pairs a window's title with its handle for title matching.
 */
using System;

namespace ScannerUIEnabler
{
    public class ProgramNode
    {
        public String title { get; set; }
        public IntPtr handle { get; set; }
    }
}
