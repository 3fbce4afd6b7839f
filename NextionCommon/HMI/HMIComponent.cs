/*
 * Describes one object on a display page: its id, name, type name and numeric type code, pixel
 * position and size, whether it is global, and its raw attributes keyed by attribute name.
 */
using System;
using System.Collections.Generic;

namespace NextionCommon.HMI
{
    public class HMIComponent
    {
        public HMIComponent()
        {
            Attributes = new Dictionary<string, HMIAttribute>();
        }

        public System.Collections.Generic.Dictionary<string, HMIAttribute> Attributes { get; set; }
        /// <summary>
        /// JsonProperty lets Json.NET set Global through its internal setter when a structure file
        /// is read back.
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public bool Global { get; internal set; }
        public int Height { get; set; }
        public int Id { get; set; }
        public int Left { get; set; }
        public string Name { get; set; }
        public int Top { get; set; }
        public string Type { get; set; }
        public int TypeId { get; set; }
        public int Width { get; set; }
        public bool SendComponentIdOnPress { get; set; }
        public bool SendComponentIdOnRelease { get; set; }

    }
}
