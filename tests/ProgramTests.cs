/*
 * Reaches the extension's Program type by reflection, calling its public Hook and its non-public
 * static ExportStruct without a compile-time reference. Export opens the sample project dash.json
 * beside the test binaries and turns it into an HMIStruct. Two tests check that result, once
 * directly and once after a JSON round trip through HMIStruct.Fromfile. The window test runs the
 * editor form on its own STA thread and reads its toolbar through Invoke, and the last test checks
 * HMIPage's name and permission rules on a bare page.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using hmitype;
using Newtonsoft.Json;
using NextionCommon.HMI;
using Xunit;

public class ProgramTests
{
    /// <summary>
    /// If this name does not resolve, Type.GetType returns null and every test that uses program
    /// fails.
    /// </summary>
    static readonly Type program = Type.GetType("NextionNETExtensions.Program, NextionNETExtensions");

    static HMIStruct Export()
    {
        // The sample folder must sit in the output directory, because Open roots the project's
        // file system at the JSON file's folder.
        var app = Myapp_inf.Open(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample", "dash.json"));
        return (HMIStruct)program.GetMethod("ExportStruct", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { app });
    }

    [Fact]
    public void HookAddsExportButtonBesideDebug()
    {
        var form = new HMIFORM.main();
        // Windows Forms needs an STA thread with its own message loop; Hook is then called from
        // the test thread while the form runs.
        var ui = new Thread(() => Application.Run(form));
        ui.SetApartmentState(ApartmentState.STA);
        ui.Start();
        program.GetMethod("Hook").Invoke(null, null);
        var bar = form.Controls.Find("gongju0", true).OfType<Bar>().Single();
        // The toolbar's items are read through Invoke so that the read runs on the thread that
        // runs the form.
        var texts = (string[])form.Invoke((Func<string[]>)(() => bar.Items.Cast<ToolStripItem>().Select(i => i.Text).ToArray()));
        // Closing the form ends Application.Run so Join returns, and the asserts come after this,
        // so a failed assert cannot leave the UI thread running.
        form.Invoke((MethodInvoker)form.Close);
        ui.Join();
        // Debug stays first, and exactly one item is added after it.
        Assert.Equal(2, texts.Length);
        Assert.Equal("Debug", texts[0]);
    }

    [Fact]
    public void ExportsTheOpenProject()
    {
        HMIStruct str = Export();
        Assert.Equal(new object[] { 480, 272, "demo480", "4.3" }, new object[] { str.Width, str.Height, str.Model, str.Size });
        using (var pic = new Bitmap(new MemoryStream(str.Pictures[0].Data)))
        {
            Assert.Equal(Color.Red.ToArgb(), pic.GetPixel(0, 0).ToArgb());
            Assert.Equal(Color.Blue.ToArgb(), pic.GetPixel(7, 3).ToArgb());
        }
        HMIFont font = str.Fonts[0];
        Assert.Equal("sample", font.Name);
        Assert.Equal("ascii", font.Metadata.EncodingName);
        Assert.Null(font.Chars[1]);
        using (var glyph = new Bitmap(new MemoryStream(font.Chars[0])))
        {
            Assert.Equal(new Size(8, 8), glyph.Size);
            Assert.Equal(255, glyph.GetPixel(3, 0).A);
            Assert.Equal(0, glyph.GetPixel(0, 0).A);
        }
        // The drawn width takes in both bearings: 6 + 1 + 1.
        using (var glyph = new Bitmap(new MemoryStream(font.Chars[2])))
        {
            Assert.Equal(8, glyph.Width);
        }
        HMIPage page = str.Pages[0];
        Assert.True(page.Global);
        Assert.False(str.Pages[1].Global);
        Assert.Equal(new[] { "vscope", "bco" }, page.Attributes.Keys);
        Assert.Equal(new[] { "Text", "Number", "Button", "ProgressBar", null }, page.Components.Select(c => c.Type));
        Assert.Equal(200, page.Components[4].TypeId);
        Assert.Equal(new[] { true, false, false }, page.Components.Take(3).Select(c => c.Global));
        Assert.Equal(new[] { 100, 40 }, new[] { page.Components[0].Width, page.Components[0].Height });
    }

    [Fact]
    public void ReadsBackWhatTheExportWrote()
    {
        HMIStruct str = Export();
        string path = Path.GetTempFileName();
        // Json.NET serialises the export, and Fromfile must restore the Global flags, the glyph
        // bytes and the font height.
        File.WriteAllText(path, JsonConvert.SerializeObject(str, Formatting.Indented));
        HMIStruct back = HMIStruct.Fromfile(path);
        File.Delete(path);
        Assert.True(back.Pages[0].Global);
        Assert.Equal(new[] { true, false }, back.Pages[0].Components.Take(2).Select(c => c.Global));
        Assert.Equal(str.Fonts[0].Chars[0], back.Fonts[0].Chars[0]);
        Assert.Equal(8, back.Fonts[0].Metadata.Height);
    }

    [Fact]
    public void PageNameAndAllowedRules()
    {
        // EffectiveName is Name until VirtualName is set. IsAllowed(true) follows IsInGame and
        // IsAllowed(false) follows IsIdle, and both are true on a new page.
        var page = new HMIPage() { Name = "main" };
        Assert.Equal("main", page.EffectiveName);
        page.VirtualName = "home";
        Assert.Equal("home", page.EffectiveName);
        Assert.True(page.IsAllowed(true) && page.IsAllowed(false));
        page.IsInGame = false;
        Assert.Equal(new[] { false, true }, new[] { page.IsAllowed(true), page.IsAllowed(false) });
        page.IsInGame = true;
        page.IsIdle = false;
        Assert.Equal(new[] { true, false }, new[] { page.IsAllowed(true), page.IsAllowed(false) });
    }
}
