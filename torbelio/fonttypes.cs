/*
 * Declares plain value structs holding sizes, rectangles and font settings; with no methods, they
 * keep no shared state.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Xml;         //xml
using System.IO;          //文件处理

namespace torbelio
{
    public struct Graphicsstrsizetype
    {
        public float ziwidth;
        public float ziheight;  
    }


    /// <summary>
    /// Having no access modifier, this struct is internal to the assembly.
    /// </summary>
    struct imagesizexytype
    {
        public int x;
        public int y;
        public int width;
        public int height;

    }


    public  struct showzitype_
    {
        public string ziti;
        public float zisize;        
        /// <summary>
        /// FontStyle is a flags enum, so styles can be combined.
        /// </summary>
        public System.Drawing.FontStyle fonstyl;        
        public int xpianyi;
        public int ypianyi;  
        public int zhanyongwidth;
        public int zhanyongheight;
        public int yuliang;
    }

    public struct zibmtype
    {
        public int xfree;
        public int yfree;
        public int x2free;
        public int y2free;
        public int ziwidth;
        public int ziheight;
    }

}
