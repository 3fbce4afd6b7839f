/*
 * Holds a whole exported display project: screen size and model, pages, pictures and fonts, with
 * empty lists created up front. Fromfile reads such a project back from JSON.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using System.IO;

namespace NextionCommon.HMI
{
    public class HMIStruct
    {
        public HMIStruct()
        {
            Pages = new List<HMIPage>();
            Pictures = new List<HMIPicture>();
            Fonts = new List<HMIFont>();
        }

        public List<HMIFont> Fonts { get; set; }

        public int Height { get; set; }
        public string Model { get; set; }
        public List<HMIPage> Pages { get; set; }
        public List<HMIPicture> Pictures { get; set; }
        public string Size { get; set; }
        public int Width { get; set; }



        /// <summary>
        /// Reads the entire file and deserializes it with Json.NET; properties absent from the JSON
        /// keep the constructor's empty lists.
        /// </summary>
        public static HMIStruct Fromfile(string filename)
        {
            return JsonConvert.DeserializeObject<HMIStruct>(File.ReadAllText(filename));
        }




    }

}
