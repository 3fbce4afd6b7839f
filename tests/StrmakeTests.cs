/*
 * Tests strmake's pointer-based helpers: argument splitting, comparison and copying of
 * zero-terminated text, and conversion of numbers to text in decimal and from hex. The class is
 * unsafe because the helpers take byte pointers, which come from fixed over managed arrays.
 */
using System.Text;
using hmitype;
using Xunit;

public unsafe class StrmakeTests
{
    /// <summary>
    /// The range covers the whole text, with end being the index of the last byte; the returned
    /// count is 1 on these two-argument successes and 0 on every failure.
    /// </summary>
    static byte Split(string code, PosLaction[] args)
    {
        byte[] buf = Encoding.ASCII.GetBytes(code);
        var pos = new PosLaction() { star = 0, end = (ushort)(buf.Length - 1) };
        return strmake.strgetcanshu(buf, ref pos, ref args, (byte)args.Length);
    }

    [Fact]
    public void SplitsInstructionArguments()
    {
        var args = new PosLaction[2];
        // The comma inside quotes does not split: a1 spans 0..1, and "x,y" spans 3..7 with its
        // quotes.
        Assert.Equal(1, Split("a1,\"x,y\"", args));
        Assert.Equal(new ushort[] { 0, 1, 3, 7 }, new[] { args[0].star, args[0].end, args[1].star, args[1].end });
        // An escaped quote inside quotes does not close them.
        Assert.Equal(1, Split("\"a\\\",b\",c", args));
        // The second argument, c, starts after the quoted part closes at 6 and the comma at 7.
        Assert.Equal(8, args[1].star);
        // An empty first or last piece gives 0, and so does one piece too few or too many.
        Assert.Equal(0, Split(",b", args));
        Assert.Equal(0, Split("a,", args));
        Assert.Equal(0, Split("a", args));
        Assert.Equal(0, Split("a,b,c", args));
    }

    [Fact]
    public void ComparesStrings()
    {
        fixed (byte* p = Encoding.ASCII.GetBytes("page\0"))
        {
            // With 0 the whole strings must match, so "pag" fails; with 3 only the first three
            // bytes are compared.
            Assert.Equal(1, strmake.makestr(p, "page", 0));
            Assert.Equal(0, strmake.makestr(p, "pag", 0));
            Assert.Equal(1, strmake.makestr(p, "pagx", 3));
            Assert.Equal(4, strmake.getstrlen(p));
            fixed (byte* copy = new byte[5])
            {
                // Five bytes are copied, so the terminator comes along for the pointer overload.
                strmake.memcpy(copy, p, 5);
                Assert.Equal(1, strmake.makestr(copy, p, 0));
            }
        }
    }

    [Fact]
    public void TurnsNumbersToTextAndBack()
    {
        byte[] buf = new byte[6];
        fixed (byte* p = buf)
        {
            // The width 4 pads 42 with zeros, the final 1 adds a zero byte, and the result counts
            // digits only. At width 2, 1234 keeps only its last two digits; at width 0 all digits
            // are written.
            Assert.Equal(4, strmake.inttostr(42, p, 4, 1));
            Assert.Equal("0042\0", Encoding.ASCII.GetString(buf, 0, 5));
            strmake.inttostr(1234, p, 2, 0);
            Assert.Equal("34", Encoding.ASCII.GetString(buf, 0, 2));
            Assert.Equal(5, strmake.inttostr(90710, p, 0, 1));
            Assert.Equal(90710u, strmake.strtoint(p, 0));
        }
        fixed (byte* p = Encoding.ASCII.GetBytes("12a4"))
        {
            // Parsing stops at the first non-digit.
            Assert.Equal(12u, strmake.strtoint(p, 0));
        }
        fixed (byte* p = Encoding.ASCII.GetBytes("fFA91g"))
        {
            // Two hex characters of either case make one byte; "1g" gives 0 because g is not a hex
            // digit.
            Assert.Equal(0xff, strmake.getbytefromstr16(p));
            Assert.Equal(0xa9, strmake.getbytefromstr16(p + 2));
            Assert.Equal(0, strmake.getbytefromstr16(p + 4));
        }
    }
}
