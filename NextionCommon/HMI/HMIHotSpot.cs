/*
 * Describes a rectangular touch region by position and size, plus an action string.
 */
using System;

namespace NextionCommon.HMI
{
    public class HMIHotSpot{
        public int X { get; set; }
        public int Y { get; set; }
        public int W { get; set; }
        public int H { get; set; }
        public string Action { get; set; }
    }
}
