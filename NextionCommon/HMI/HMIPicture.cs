/*
 * Holds one exported picture: its position in resource order and its image bytes.
 */
using System;

namespace NextionCommon.HMI
{
    public class HMIPicture
    {
        public int Index { get; set; }

        public byte[] Data { get; set; }

    }
}
