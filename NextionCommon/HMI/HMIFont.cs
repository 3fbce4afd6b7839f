/*
 * Carries one exported font: its name, a header copied from the editor's font struct, and a
 * rendered image for each glyph index. HMIFontInfos takes its values from a zimoxinxi header and
 * adds an encoding name looked up from the encode code.
 */
using System.Collections.Generic;
using hmitype;

namespace NextionCommon.HMI
{
    public class HMIFont
    {
        public string Name { get; set; }

        public HMIFontInfos Metadata { get; set; }

        public byte[] Data { get; set; }

        /// <summary>
        /// Keyed by glyph position, not character code; values are PNG bytes, or null for glyphs
        /// that were not rendered.
        /// </summary>
        public Dictionary<int, byte[]> Chars { get; set; } = new Dictionary<int, byte[]>();
    }

    public class HMIFontInfos
    {
        /// <summary>
        /// Copies the size, code-range, state, encoding and mask fields from the header; datastar,
        /// ascstar, Name, ver, codelV0, size and addbeg are not set here and keep their defaults.
        /// </summary>
        public HMIFontInfos(zimoxinxi source, byte[] data)
        {
            password = source.Password;
            qyt = source.qyt;
            codel_end = source.codel_end;
            codel_star = source.codel_star;
            codeh_end = source.codeh_end;
            codeh_star = source.codeh_star;
            Height = source.h;
            Width = source.w;
            state = source.state;
            encode = source.encode;
            qumo = source.qumo;
            codelT0 = source.codelT0;
            EncodingName = AppData.GetencodeName(source.encode);
        }

        public byte password { get; set; }
        public ushort datastar { get; set; }
        public byte ascstar { get; set; }
        public string Name { get; set; }
        public byte ver { get; set; }
        public uint qyt { get; set; }
        public byte codel_end { get; set; }
        public byte codel_star { get; set; }
        public byte codeh_end { get; set; }
        public byte codeh_star { get; set; }
        public byte Height { get; set; }
        public byte Width { get; set; }
        public byte state { get; set; }
        public byte encode { get; set; }
        public string EncodingName { get; set; }
        public byte qumo { get; set; }
        public byte codelV0 { get; set; }
        public byte codelT0 { get; set; }
        public uint size { get; set; }
        public uint addbeg { get; set; }

    }
}
