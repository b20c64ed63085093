/*
 * Mirrors the Win32 COPYDATASTRUCT carried by WM_COPYDATA messages.
 */
using System;

namespace calnoTo.Logic
{
    public struct  COPYDATASTRUCT
    {
        public nint dwData;
        public int cbData;
        public nint lpData;
    }
}
