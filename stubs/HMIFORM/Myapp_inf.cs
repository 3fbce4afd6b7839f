// Stand-in for the display editor's project model and services (assembly HMIFORM, namespace
// hmitype). A project is a JSON file of this model; its pictures and fonts are files beside it.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Newtonsoft.Json;

namespace hmitype
{
    public class Myapp_inf
    {
        public AppData appdata;
        public List<Resource> ResourcesPictrues;
        public List<Resource> ResourcesZikus;
        public List<PageResource> ResourcesPages;
        public ColFileSystem ColFileSystem0;

        public static Myapp_inf Open(string path)
        {
            var app = JsonConvert.DeserializeObject<Myapp_inf>(File.ReadAllText(path));
            app.appdata.AppFilePath = path;
            app.ColFileSystem0 = new ColFileSystem(Path.GetDirectoryName(Path.GetFullPath(path)));
            return app;
        }
    }

    public class AppData
    {
        static readonly string[] encodeNames = { "ascii", "gb2312", "iso-8859-1", "utf-8" };

        public string AppFilePath;
        public int lcdwidth;
        public int lcdheight;
        public Modelinf Model;

        public static string GetencodeName(byte encode)
        {
            return encode < encodeNames.Length ? encodeNames[encode] : "";
        }
    }

    public class Modelinf
    {
        public string Modelstring;
        public string inch;
    }

    public class Resource
    {
        public ResourceFile file;
    }

    public class ResourceFile
    {
        public string FileName;
    }

    public class PageResource
    {
        public Page page;
    }

    public class Page
    {
        public PageData pagedata;
        public List<Obj> objs;
    }

    public class PageData
    {
        public int pageid;
        public string pagename;
    }

    public class Obj
    {
        public string objname;
        public ObjData objdataram;
        public List<Att> atts;
    }

    public class ObjData
    {
        public int objType;
        public int id;
        public int x;
        public int y;
        public int endx;
        public int endy;
    }

    public class Att
    {
        public string attname;
        public byte[] attval;
    }

    /// <summary>
    /// The project's folder.
    /// </summary>
    public class ColFileSystem
    {
        public string Folder;

        public ColFileSystem(string folder)
        {
            Folder = folder;
        }
    }

    public enum FileOpenMode
    {
        CoperateR
    }

    /// <summary>
    /// A readable, seekable stream over one file of the project's folder.
    /// </summary>
    public class ColStream : MemoryStream
    {
        public ColStream(ColFileSystem fs, string name, FileOpenMode mode)
            : base(File.ReadAllBytes(Path.Combine(fs.Folder, name)), false)
        {
        }
    }

    public static class AppServer
    {
        public static Bitmap GetResources_PictureFileToBitmap(ColFileSystem fs, string name)
        {
            return new Bitmap(Path.Combine(fs.Folder, name));
        }

        public static object BytesTostruct(byte[] bytes, Type type)
        {
            GCHandle handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            try
            {
                return Marshal.PtrToStructure(handle.AddrOfPinnedObject(), type);
            }
            finally
            {
                handle.Free();
            }
        }

        /// <summary>
        /// The text up to the first zero byte.
        /// </summary>
        public static string Getstring(byte[] data, Encoding encoding)
        {
            int n = Array.IndexOf(data, (byte)0);
            return encoding.GetString(data, 0, n < 0 ? data.Length : n);
        }
    }

    public static class Appdrawfont
    {
        /// <summary>
        /// Paints the glyph's bits, one bit a pixel from the high bit down, row by row, into the
        /// 32-bit premultiplied ARGB pixels at (x, y), width by height, in the given colour.
        /// </summary>
        public static unsafe void PutZimoBytesToPtr(byte* pixels, int stride, int bmpheight, byte[] data, int star, int lenth, int x, int y, int width, int height, Color color, byte qumo)
        {
            int a = color.A;
            uint pixel = (uint)(a << 24 | color.R * a / 255 << 16 | color.G * a / 255 << 8 | color.B * a / 255);
            int bits = Math.Min(lenth * 8, width * height);
            for (int i = 0; i < bits && y + i / width < bmpheight; i++)
            {
                if ((data[star + i / 8] & (0x80 >> (i % 8))) != 0)
                {
                    *(uint*)(pixels + (y + i / width) * stride + (x + i % width) * 4) = pixel;
                }
            }
        }
    }
}
