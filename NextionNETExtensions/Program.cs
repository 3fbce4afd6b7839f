/*
 * Starts the Nextion editor with an export extension: Main launches a background poller, then runs
 * the editor's main loop. The poller waits until the editor's main form is open, adds a button to
 * its toolbar on the UI thread, and keeps the form in a static field. Clicking the button walks
 * the open project: pictures become BMP bytes, each font glyph becomes a PNG, and each page object
 * becomes a component. It then checks that names are lowercase and writes the result as indented
 * JSON next to the project file. DrawChar renders one glyph into a locked 200×200 bitmap and crops
 * it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using hmitype;
using DevComponents.DotNetBar;
using System.Windows.Forms;
using NextionCommon.HMI;
using Newtonsoft.Json;
using System.Drawing;
using System.Drawing.Imaging;

namespace NextionNETExtensions
{
    internal static class Program
    {
        /// <summary>
        /// Set by Hook once the toolbar button has been added; ExportStruct_Click reads the open
        /// project through it.
        /// </summary>
        static HMIFORM.main MainForm;

        /// <summary>
        /// Yields root if it is a T, then recurses depth-first into children, but only through
        /// ContainerControl instances; children of other controls, such as a Panel, are not
        /// visited.
        /// </summary>
        public static IEnumerable<T> GetControlsOfType<T>(Control root)
        where T : Control
        {
            var t = root as T;
            if (t != null)
                yield return t;

            var container = root as ContainerControl;
            if (container != null)
                foreach (Control c in container.Controls)
                    foreach (var i in GetControlsOfType<T>(c))
                        yield return i;
        }
        /// <summary>
        /// Polls roughly every 4.2 seconds (two 2-second delays plus 200 ms) until the editor's
        /// main form is open, then adds the export button once and returns; the loop keeps going
        /// for as long as that form is not found.
        /// </summary>
        public static void Hook()
        {
            while (true)
            {
                System.Threading.Tasks.Task.Delay(2000).Wait();
                //== Find instance of nextion or SimHub window
                var mainform = Application.OpenForms.Cast<Form>().FirstOrDefault(i => i is HMIFORM.main ) as HMIFORM.main;
                System.Threading.Tasks.Task.Delay(2000).Wait();
                if (mainform != null)
                {

                    //== Inject on main form
                    mainform.Invoke((MethodInvoker)(() =>
                    {
                        // Among controls named gongju0 that are Bars holding a Debug button, takes
                        // the one with the fewest items; if none matches, bar is null when Add is
                        // called below.
                        var bar = mainform.Controls.Find("gongju0", true)
                            .OfType<Bar>()
                            .OrderBy(i => i.Items.Count)
                            .Where(i => i.Items.OfType<ButtonItem>().Any(j => j.Text == "Debug"))
                            .FirstOrDefault();

                        var btn = new ButtonItem()
                        {
                            Text = "Create simhub structure file"
                        };

                        btn.Click += ExportStruct_Click;

                        bar.Items.Add(btn);

                        // Makes the bar lay out again so the new item is shown.
                        bar.RecalcLayout();
                    }));
                    MainForm = mainform;
                    return;
                }



                System.Threading.Tasks.Task.Delay(200).Wait();
            }

        }
        /// <summary>
        /// Returns at once, so the task Main starts for it ends immediately.
        /// </summary>
        public static void Watcher()
        {

        }

        /// <summary>
        /// Exports only when a project is open and has a file path. Nothing is written if any page
        /// or component name has an uppercase letter, and only the first such name is reported.
        /// </summary>
        private static void ExportStruct_Click(object sender, EventArgs e)
        {
            if (MainForm.Myapp != null)
            {
                var filename = MainForm.Myapp.appdata.AppFilePath;
                if (filename != null)
                {
                    var str = ExportStruct(MainForm.Myapp);


                    //== Check fonts and pages for lowercase names
                    foreach (var page in str.Pages)
                    {
                        // Comparing with the lowercased name catches any uppercase letter: "page1"
                        // passes, "Page1" stops the export.
                        if(page.Name != page.Name.ToLower())
                        {
                            System.Windows.Forms.MessageBox.Show("Error : All pages names should be in lower case, invalid name: " + page.Name);
                            return;
                        }

                        foreach (var cmp in page.Components)
                        {
                            if (cmp.Name != cmp.Name.ToLower())
                            {
                                System.Windows.Forms.MessageBox.Show("Error : All component names should be in lower case, invalid name: " + cmp.Name + " (Page " + page.Name + ")");
                                return;
                            }

                        }

                    }


                    // The JSON goes beside the project with only the extension changed, e.g.
                    // dash.HMI is saved as dash.hmistruct in the same folder, replacing any
                    // earlier export.
                    filename = Path.ChangeExtension(filename, ".hmistruct");

                    File.WriteAllText(filename, Newtonsoft.Json.JsonConvert.SerializeObject(str, Formatting.Indented));
                    MainForm.Invoke((MethodInvoker)(() => MessageBox.Show("Mapping file saved to " + filename)));
                }
            }


        }

        /// <summary>
        /// A run of glyphs to draw, as start index and count; DrawChar always uses a run of one.
        /// </summary>
        internal struct showzitype
        {
            public int ziindex;
            public int ziqyt;
        }

        /// <summary>
        /// Returns null when no project is given. Picture Index values and font list positions
        /// follow the project's resource order, starting at 0.
        /// </summary>
        private static unsafe HMIStruct ExportStruct(Myapp_inf Myapp)
        {
            if (Myapp != null)
            {
                var str = new HMIStruct();

                str.Width = Myapp.appdata.lcdwidth;
                str.Height = Myapp.appdata.lcdheight;
                str.Model = Myapp.appdata.Model.Modelstring;
                str.Size = Myapp.appdata.Model.inch;


                //==== Export pics
                int picindex = 0;
                foreach (var pic in Myapp.ResourcesPictrues)
                {
                    // Each picture resource is loaded as a Bitmap and stored as BMP file bytes;
                    // the bitmap is disposed once its bytes are copied.
                    var b = AppServer.GetResources_PictureFileToBitmap(Myapp.ColFileSystem0, pic.file.FileName);

                    var pg = new HMIPicture() { Index = picindex };

                    using (MemoryStream ms = new MemoryStream())
                    {
                        b.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
                        pg.Data = ms.ToArray();
                    }
                    b.Dispose();

                    str.Pictures.Add(pg);

                    picindex++;
                }


                //==== Export fonts
                for (int i = 0; i < Myapp.ResourcesZikus.Count; i++)
                {
                    // Each font resource is read as a header struct at offset 0, followed by the
                    // font name and the glyph index table, both located relative to the header's
                    // dataaddr.
                    var File0 = new ColStream(Myapp.ColFileSystem0, Myapp.ResourcesZikus[i].file.FileName, FileOpenMode.CoperateR);

                    int unitsize = sizeof(fontsuoyintype);

                    // The header is read as exactly sizeof(zimoxinxi) bytes and converted to the
                    // struct, so the file layout must match that struct byte for byte.
                    byte[] datan = new byte[sizeof(zimoxinxi)];
                    File0.Position = 0;
                    File0.Read(datan, 0, datan.Length);
                    zimoxinxi zimo0 = (zimoxinxi)AppServer.BytesTostruct(datan, typeof(zimoxinxi));

                    // The name is the first encodenamebeg bytes at dataaddr, decoded as UTF-8.
                    datan = new byte[zimo0.encodenamebeg];
                    File0.Position = (int)zimo0.dataaddr;
                    File0.Read(datan, 0, datan.Length);
                    string fontname = AppServer.Getstring(datan, System.Text.Encoding.UTF8);

                    // One fontsuoyintype entry per glyph, qyt entries in all, starting at dataaddr
                    // + zimoascbeg; with, say, 10-byte entries and a qyt of 95, this reads 950
                    // bytes.
                    byte[] zisuoyin = new byte[zimo0.qyt * unitsize];
                    File0.Position = (int)zimo0.dataaddr + zimo0.zimoascbeg;
                    File0.Read(zisuoyin, 0, zisuoyin.Length);

                    var font = new HMIFont() { Metadata = new HMIFontInfos(zimo0, null), Name = fontname };

                    // Chars is keyed by glyph position 0..qyt-1; glyphs that DrawChar does not
                    // render are stored as null.
                    for (int j = 0; j < font.Metadata.qyt; j++)
                    {
                        font.Chars[j] = DrawChar(j, zimo0, File0, ref zisuoyin);
                    }

                    str.Fonts.Add(font);
                    File0.Dispose();
                }

                foreach (var p in Myapp.ResourcesPages)
                {
                    // Only seeds the page's starting Global flag; the flag is reset for each
                    // object below, and the page's own flag comes from its type-121 object.
                    bool global = false;

                    var page = new HMIPage() { Id = p.page.pagedata.pageid, Name = p.page.pagedata.pagename, Global = global };
                    foreach (var o in p.page.objs)
                    {

                        var atts = new Dictionary<string, HMIAttribute>();

                        // Reset per object so one object's vscope does not carry over to the next.
                        global = false;
                        foreach (var a in o.atts)
                        {
                            switch (a.attname)
                            {
                                case "vscope":

                                    // toString widens each byte to a char and drops NULs, so bytes
                                    // 01 00 00 00 become the single character 0x01 and mark the
                                    // object global, while 00 gives an empty string and leaves it
                                    // local.
                                    if (toString(a.attval) == "\x1")
                                    {
                                        global = true;
                                    }

                                    break;

                            }
                            // Every attribute is kept as raw bytes, vscope included;
                            // Dictionary.Add throws if an object repeats an attribute name.
                            atts.Add(a.attname, new HMIAttribute() { Value = a.attval });
                        }

                        // An object of type 121 holds the page's own settings: its attributes,
                        // global flag and type id go onto the page, and it is not added to
                        // Components.
                        if (o.objdataram.objType == 121)
                        {
                            page.Attributes = atts;
                            page.Global = global;
                            page.TypeId = o.objdataram.objType;
                        }
                        else
                        {
                            string type = null;
                            // Maps known type codes to names; any other code leaves Type null,
                            // while TypeId still carries the raw code.
                            switch (o.objdataram.objType)
                            {
                                case 116:
                                    type = "Text";
                                    break;
                                case 54:
                                    type = "Number";
                                    break;
                                case 98:
                                    type = "Button";
                                    break;
                                case 106:
                                    type = "ProgressBar";
                                    break;
                                case 112:
                                    type = "Picture";
                                    break;
                                case 113:
                                    type = "CropImage";
                                    break;
                                case 109:
                                    type = "TouchArea";
                                    break;
                                case 122:
                                    type = "Gauge";
                                    break;
                                case 0:
                                    type = "WaveForm";
                                    break;
                                case 1:
                                    type = "Slider";
                                    break;
                                case 51:
                                    type = "Timer";
                                    break;
                                case 52:
                                    type = "Variable";
                                    break;
                                case 53:
                                    type = "DualStateButton";
                                    break;
                                case 55:
                                    type = "ScrollingText";
                                    break;
                            }



                            // Bounds are inclusive: x 10 to endx 109 gives a Width of 100, and
                            // Height is derived from y and endy in the same way.
                            page.Components.Add(new HMIComponent()
                            {
                                Id = o.objdataram.id,
                                Name = o.objname,
                                Type = type,
                                Global = global,
                                TypeId = o.objdataram.objType,
                                Attributes = atts,
                                Left = o.objdataram.x,
                                Top = o.objdataram.y,
                                Height = o.objdataram.endy - o.objdataram.y + 1,
                                Width = o.objdataram.endx - o.objdataram.x + 1
                            });


                        }
                    }

                    str.Pages.Add(page);

                }
                return str;
            }
            else
                return null;

        }

        /// <summary>
        /// Renders glyph c to PNG bytes on a transparent 200×200 bitmap whose pixels are written
        /// directly through LockBits. It returns null when the index entry's code is 0, the glyph
        /// is skipped, or the computed width or height is 0.
        /// </summary>
        private static unsafe byte[] DrawChar(int c, zimoxinxi zimo0, ColStream file0, ref byte[] zisuoyin)
        {
            using (var tempBmp = new Bitmap(200, 200))
            {
                using (var g = Graphics.FromImage(tempBmp))
                {
                    g.Clear(Color.Transparent);
                }

                System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, tempBmp.Width, tempBmp.Height);
                // PutZimoBytesToPtr writes into this buffer through the raw pointer, so the bitmap
                // stays locked in 32bpp premultiplied ARGB until UnlockBits.
                System.Drawing.Imaging.BitmapData bd = tempBmp.LockBits(rect, System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
                byte* pixels = (byte*)bd.Scan0;

                byte[] buff = new byte[4];
                // x starts one glyph height in from the left as a margin for the wrap test below;
                // the glyph itself is drawn at 0,0.
                int x = zimo0.h, y = 0;
                int width = 0, height = 0;
                try
                {
                    // Pinning the index table lets it be read as an array of fontsuoyintype
                    // structs by glyph index.
                    fixed (void* zisuoyindata = zisuoyin)
                    {
                        fontsuoyintype* zisuoyindata2 = (fontsuoyintype*)zisuoyindata;

                        showzitype showzi = default(showzitype);
                        showzi.ziindex = c;
                        showzi.ziqyt = 1;


                        // With a count of 1, the loop visits only glyph c.
                        int ziend = showzi.ziindex + showzi.ziqyt - 1;
                        for (int zi = showzi.ziindex; zi <= ziend; zi++)
                        {
                            // A zero code marks an empty entry: nothing is drawn, width stays 0
                            // and null is returned.
                            if (zisuoyindata2[zi].code != 0)
                            {
                                byte[] zidata = new byte[zisuoyindata2[zi].size];
                                // The glyph's data offset is stored in three bytes; with a zero
                                // fourth byte they are converted to an int.
                                buff[0] = zisuoyindata2[zi].addr0;
                                buff[1] = zisuoyindata2[zi].addr1;
                                buff[2] = zisuoyindata2[zi].addr2;
                                buff[3] = 0;
                                int zidatapos = (int)AppServer.BytesTostruct(buff, typeof(int));
                                // When fontdataadd8byte is 1, the offset counts 8-byte units: a
                                // stored 0x120 becomes byte offset 0x900.
                                if (zimo0.fontdataadd8byte == 1)
                                {
                                    zidatapos <<= 3;
                                }

                                // Glyph data is addressed from the same base as the index table,
                                // dataaddr + zimoascbeg.
                                file0.Position = (int)(zimo0.dataaddr + zimo0.zimoascbeg + zidatapos);
                                file0.Read(zidata, 0, zidata.Length);


                                // Wraps when the glyph plus both margins exceed 200 pixels, which
                                // for this single glyph means w + 2h > 200. The glyph is skipped,
                                // and null returned, only if the next row would also pass the
                                // bottom, that is when 2h > 200.
                                if ((x + zisuoyindata2[zi].w + zimo0.h) > tempBmp.Width)
                                {
                                    x = zimo0.h;
                                    y += zimo0.h;
                                    if ((y + zimo0.h) > tempBmp.Height)
                                    {

                                        break;
                                    }

                                }


                                // Width includes the left and right bearings: w 8, l 1, r 2 gives
                                // 11 pixels; height is the font's line height h.
                                width = zisuoyindata2[zi].w + zisuoyindata2[zi].l + zisuoyindata2[zi].r;
                                height = zimo0.h;
                                Appdrawfont.PutZimoBytesToPtr(pixels, bd.Stride, tempBmp.Height, zidata, 0, zidata.Length, 0, 0, width, height, Color.Black, zimo0.qumo);

                                // Advancing x matters only for runs of more than one glyph.
                                x += zisuoyindata2[zi].w;



                            }
                        }

                    }
                }
                finally
                {
                }
                tempBmp.UnlockBits(bd);

                // The canvas is cropped to the glyph's width and height at the top-left corner and
                // returned as PNG.
                if(width != 0 && height != 0)
                {
                    using (var cropped = cropImage(tempBmp, new System.Drawing.Rectangle(0, 0, width, height)))
                    {
                        using (MemoryStream ms = new MemoryStream())
                        {
                            cropped.Save(ms, ImageFormat.Png);
                            return ms.ToArray();
                        }

                    }
                }



                return null;
            }
        }
        /// <summary>
        /// Copies the image first, then clones the crop area from that copy in the same pixel
        /// format. Image.Clone copies the pixels as they are: under Mono, new Bitmap(img) draws
        /// from a cache that misses what was written through LockBits.
        /// </summary>
        private static Image cropImage(Image img, Rectangle cropArea)
        {
            using (var bmpImage = (Bitmap)img.Clone())
                return bmpImage.Clone(cropArea, bmpImage.PixelFormat);
        }

        /// <summary>
        /// Windows Forms needs the main thread in a single-threaded apartment.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            System.Windows.Forms.Application.EnableVisualStyles();
            System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);

            // Hook and Watcher run on thread-pool tasks started before the editor's main loop, so
            // Hook can poll while RunMain occupies this thread.
            Task.Factory.StartNew(new Action(() =>
            {
                Hook();
            }));
            Task.Factory.StartNew(new Action(() =>
            {
                Watcher();
            }));

            HMIFORM.Program.RunMain("Nextion Editor");
            return 0;
        }

        /// <summary>
        /// Each byte becomes the char with the same code (0–255), and every NUL is removed wherever
        /// it occurs, e.g. 61 00 62 gives "ab".
        /// </summary>
        private static string toString(byte[] data)
        {
            return new string(data.Select(i => (char)i).ToArray()).Replace("\0", "");
        }

        /// <summary>
        /// Returns null for every input.
        /// </summary>
        private static byte[] DrawChar(int index, byte[] fontData, zimoxinxi fontInfos)
        {
            byte charWidth = fontInfos.w;
            byte charHeight = fontInfos.h;

            return null;
        }

        /// <summary>
        /// Returns null for every input.
        /// </summary>
        public static string GetDescription(byte[] data, zimoxinxi metadata, int index)
        {
            return null;
        }

    }
}
