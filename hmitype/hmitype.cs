/*
 * Byte-buffer text helpers for parsing command strings, plus plain data structs for serial state,
 * error codes, timers and font file headers. strgetcanshu splits an inclusive star..end span into
 * a fixed number of comma-separated parameters by calling findfenge once per parameter, which
 * skips commas inside double quotes. The remaining helpers compare byte strings, measure
 * null-terminated strings, copy bytes and convert between unsigned integers and decimal or hex
 * ASCII. The ref and array overloads only pin their arguments and forward to the pointer versions,
 * and `&cancode[0]` throws on an empty array.
 */
namespace hmitype
{
    public static class strmake
    {
        public static unsafe ushort findfenge(byte* buf, ref PosLaction bufPos)
        {
            fixed(PosLaction* bufPos_=&bufPos)
            {
                return findfenge( buf,  bufPos_);
            }
        }
        /// <summary>
        /// cancode must hold at least canshuqyt entries, since the pointer version writes
        /// cancode[i] for each parameter it finds.
        /// </summary>
        public static unsafe byte strgetcanshu(byte[] buf, ref PosLaction poscode, ref PosLaction[] cancode, byte canshuqyt)
        {
            fixed (byte* buf_ = buf)
            {
                fixed (PosLaction* poscode_=&poscode)
                {
                    fixed(PosLaction* cancode_=&cancode[0])
                    {
                        return strgetcanshu( buf_,  poscode_,  cancode_,  canshuqyt);
                    }
                }
            }
        }
        public static unsafe byte strgetcanshu(byte* buf, ref PosLaction poscode, ref PosLaction[] cancode, byte canshuqyt)
        {
            fixed (PosLaction* poscode_ = &poscode)
            {
                fixed (PosLaction* cancode_ = &cancode[0])
                {
                    return strgetcanshu( buf,  poscode_,  cancode_,  canshuqyt);
                }
            }
        }
        /// <summary>
        /// Returns 1 only when exactly canshuqyt non-empty parameters fill the span, and 0
        /// otherwise. Example: span 0..2 over "a,b" with canshuqyt 2 finds the comma at 1 and sets
        /// cancode[0]=0..0, then finds no comma in 2..2 and sets cancode[1]=2..2, returning 1.
        /// </summary>
        public static unsafe byte strgetcanshu(byte* buf, PosLaction* poscode, PosLaction* cancode, byte canshuqyt)
        {
            ushort i;
            ushort ipos = (*poscode).star;
            ushort fengshu = 0;
            PosLaction posv = new PosLaction();

            posv.end =(*poscode).end;
            // With no parameters expected, success means the span is empty, that is star is past
            // end.
            if (canshuqyt == 0)
            {
                //没有参数，作起止检测
                if ((*poscode).star > (*poscode).end) return 1;
                return 0;
            }
            // Each pass searches from the current start to the span's end, so posv.end stays fixed
            // and only posv.star advances.
            for (i = 0; i < canshuqyt; i++)
            {
                //find ,
                if (ipos >(*poscode).end)
                {
                    return 0;//寻找参数 参数不应该到代码尾部或者超过
                }
                posv.star = ipos;
                cancode[i].star = ipos;
                fengshu =strmake.findfenge(buf, ref posv);
                if (fengshu == 0xffff)
                {
                    //没有找到 
                    if (i != canshuqyt - 1)
                    {
                        return 0;
                    }
                    //最后一个的话    尾部的也算上
                    cancode[i].end =(*poscode).end;
                    return 1;
                }
                // A comma at the very start means an empty parameter, which is rejected.
                if (fengshu == cancode[i].star) return 0;//起始需要不是对应的，结尾需要在 例如 calc a1.val and 
                cancode[i].end = (ushort)(fengshu - 1);
                ipos = (ushort)(fengshu + 1);
            }
            // Reached when every parameter, including the last, ended in a comma, so the span
            // holds more parameters than expected.
            return 0;
        }
        /// <summary>
        /// Returns the index of the first comma outside double quotes in star..end, or 0xFFFF if
        /// there is none. Over `"x,y",z` the quote at 0 opens quoting, the comma at 2 is skipped,
        /// the quote at 4 closes it and index 5 is returned.
        /// </summary>
        public static unsafe ushort findfenge(byte* buf, PosLaction* bufPos)
        {
            //寻找代码中 ，号出现的位置 从star 到end
            ushort i;
            byte zhuanyi = 0;
            for (i =(*bufPos).star; i <= (*bufPos).end; i++)
            {
                if (buf[i] == ',' && zhuanyi == 0)
                {
                    return i;
                }
                if (buf[i] == '\"')//双引号 逃逸以及闭合检测
                {
                    // A quote at the span start cannot be escaped, so it always opens quoting
                    // without looking at the byte before it.
                    if (i ==(*bufPos).star)
                    {
                        zhuanyi = 1;
                    }
                    else
                    {
                        // A quote preceded by a backslash is escaped and does not toggle the
                        // quoted state.
                        if (buf[i - 1] != '\\')
                        {
                            if (zhuanyi == 0)
                            {
                                zhuanyi = 1;
                            }
                            else
                            {
                                zhuanyi = 0;
                            }
                        }
                    }
                }
            }
            return 0xFFFF;
        }

        
        public static unsafe byte makestr(byte* v1, string str, uint lenth)
        {
            // The string is converted to ASCII and extended with the terminator bytes so the
            // pointer version can compare it as a null-terminated string.
            byte[] cha = Kuozhan.GetbytesASCII(str);
            cha = Kuozhan.Gethebingbytes(cha, Kuozhan.GetbytesASCII("", 1));//字符串终结符
            fixed(byte* v2=cha)
            {
                 return makestr(v1,  v2,  lenth);
            }
        }
        /// <summary>
        /// Returns 1 for a match and 0 otherwise. With lenth 0 both strings are compared up to a
        /// shared 0 byte, so "ab" matches only "ab" followed by 0, not "abc". Otherwise exactly
        /// lenth bytes are compared, ignoring any terminators.
        /// </summary>
        public static unsafe byte makestr(byte* v1, byte* v2, uint lenth)
        {
            if (lenth == 0)
            {
                while (*v1 == *v2)
                {
                    if (*v1 == 0) return 1;
                    v1++;
                    v2++;
                }
                return 0;
            }
            while (lenth > 0)
            {
                if (*v1 != *v2) return 0;
                v1++;
                v2++;
                lenth--;
            }
            return 1;//比较成功
        }
        /// <summary>
        /// Counts the bytes before the first 0, so the buffer must contain a 0 byte.
        /// </summary>
        public static unsafe ushort getstrlen(byte* buf)
        {
            ushort num = 0;
            while ((*buf) != 0)
            {
                buf++;
                num++;
            }
            return num;
        }

        /// <summary>
        /// Copies lenth bytes from p2 to p1 one at a time in ascending order.
        /// </summary>
        public static unsafe void memcpy(byte* p1, byte* p2, uint lenth)
        {
            for (int i = 0; i < lenth; i++)
            {
                *p1 = *p2;
                p1++;
                p2++;
            }
        }
        /// <summary>
        /// Number of decimal digits in num, so 0 gives 1 and 4294967295 gives 10.
        /// </summary>
        public static byte getintstrlen(uint num)
        {
            if (num >= 1000000000) return 10;
            if (num >= 100000000) return 9;
            if (num >= 10000000) return 8;
            if (num >= 1000000) return 7;
            if (num >= 100000) return 6;
            if (num >= 10000) return 5;
            if (num >= 1000) return 4;
            if (num >= 100) return 3;
            if (num >= 10) return 2;
            return 1;
        }
        /// <summary>
        /// Writes num as decimal ASCII and returns the digit count. lenth 0 uses the natural width.
        /// A fixed lenth pads with leading zeros or keeps only the low digits: 42 with lenth 4
        /// gives "0042", and with lenth 1 gives "2". With isend 1 a 0 byte follows the digits, so
        /// buf needs lenth+1 bytes.
        /// </summary>
        public static unsafe byte inttostr(uint num, byte* buf, byte lenth, byte isend)
        {
            ushort i;
            //无限制长度
            if (lenth == 0)
            {
                lenth = getintstrlen(num);
            }
            //限制10长度
            if (lenth > 10) lenth = 10;
            
            for (i = 0; i < lenth; i++)
            {
                *buf = (byte)((num / num_pow(10, (byte)(lenth - i - 1))) % 10 + '0');
                buf++;
            }
            if (isend == 1)
            {
                *buf = 0;
            }
            return lenth;
        }

        /// <summary>
        /// Parses leading ASCII digits ('/' and ':' bound '0'..'9') until a non-digit or lenth
        /// digits are read; lenth 0 allows up to 11. "123x" gives 123.
        /// </summary>
        public static unsafe uint strtoint(byte* bt1, byte lenth)
        {
            uint num = 0;
            if (lenth == 0)
            {
                lenth = 11;
            }
            while ((*bt1) > '/' && (*bt1) < ':' && lenth > 0)
            {
                num *= 10;
                num += (uint)(*bt1 - '0');
                bt1++;
                lenth--;
            }
            return num;
        }

        /// <summary>
        /// 将两个ASCII码字符转成byte
        /// </summary>
        public static unsafe byte getbytefromstr16(byte* str)
        {
            byte b = 0;
            if (*str >= '0' && *str <= '9')
            {
                b = (byte)(*str - '0');
            }
            else if (*str >= 'a' && *str <= 'f')
            {
                b = (byte)(*str - 'a' + 10);
            }
            else if (*str >= 'A' && *str <= 'F')
            {
                b = (byte)(*str - 'A' + 10);
            }
            else
            {
                return b;
            }
            b <<= 4;

            if (*(str + 1) >= '0' && *(str + 1) <= '9')
            {
                b += (byte)(*(str + 1) - '0');
            }
            else if (*(str + 1) >= 'a' && *(str + 1) <= 'f')
            {
                b += (byte)(*(str + 1) - 'a' + 10);
            }
            else if (*(str + 1) >= 'A' && *(str + 1) <= 'F')
            {
                b += (byte)(*(str + 1) - 'A' + 10);
            }
            else
            {
                b = 0;
                return b;
            }
            return b;
        }
        /// <summary>
        /// m raised to n by repeated multiplication, so n 0 gives 1.
        /// </summary>
        public static uint num_pow(byte m, byte n)
        {
            uint result = 1;	 
	        while(n--!=0)
            {
                result *= m; 
            }
	        return result;
        }
    }
    public struct Touchinf
    {
        public byte sendxy;
    };

    /// <summary>
    /// State kept for polling a serial buffer and parsing the code received in it.
    /// </summary>
    public struct _NOR_COM_STATE_
    {
        public short WrPos;   //串口写入位置
        public short RdPos;   //串口读入位置
        public short codepaus;//代码分析位置，避免每次从0开始分析
        public byte WrLen;    //分析的数据量
        public byte State;    //轮询的状态
        public byte CRCcnt;   //校验，校验不通过的计数器
        public byte Recving;  //收到数据
    }
    public static class guierror
    {
        //通讯错误
        public const byte guierror_com_error = 0;        //通讯故障 是传输协议故障
        public const byte guierror_com_suc = 1;          //通信成功
        public const byte guierror_obj_errorid = 2;    //属性编号错误
        public const byte guierror_page_errorid = 3;   //页面编号错误
        public const byte guierror_pic_errid = 4;      //图片编号错误
        public const byte guierror_font_errorid = 5;   //字号编号错误
        public const byte guierror_baud_error = 17; //下载波特率设置错误
    }
    public struct timerinf
    {
        public byte State;
        public ushort dval;
        public ushort maxval;
        public ushort codeindex;
        public ushort codebegindex;
    }
    public struct zilaction
    { 
        public ushort endx;
        public ushort endy;
        public byte huanhang;
    };
    /// <summary>
    /// A span of a byte buffer, from star to end inclusive.
    /// </summary>
    public struct PosLaction
    {
        public ushort star;
        public ushort end;
    }
    /// <summary>
    /// Header of a font file: glyph size, code ranges, and where the name and glyph index start.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
    public struct zimoxinxi
    {
        public byte Password;
        public byte encode;
        public byte state;
        public byte qumo;
        public byte fontdataadd8byte; //字模地址以8字节为单位
        public byte w;
        public byte h;
        public byte codeh_star;
        public byte codeh_end;
        public byte codel_star;
        public byte codel_end;
        public byte codelT0;
        public byte encodenamebeg;    //字库名称长度
        public ushort zimoascbeg;     //索引相对数据地址的位置
        public uint qyt;              //字数
        public uint dataaddr;         //数据地址
    }
    /// <summary>
    /// One glyph index entry: its code, a 3-byte data offset, widths and data size in bytes.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
    public struct fontsuoyintype
    {
        public ushort code;
        public byte addr0;
        public byte addr1;
        public byte addr2;
        public byte w;
        public byte l;
        public byte r;
        public ushort size;
    }
}
