/*
 * Holds branding values as static fields: a display name, a program name, model name strings, a
 * support flag for each model and a logo. The static constructor loads the logo once from an image
 * embedded in the executing assembly. This happens after the field initializers run and before any
 * member of the class is first used.
 */
using System;
using System.Drawing;
using System.Reflection;

namespace OEM_Info
{
    public class OEM
    {
        public static string Name = "Examplo";
        public static string ProgramName = "ExamploConfig";
        public static Image Logo;

        public static string PyroBus = "OS210-C4";
        public static string PyroMini = "OS-MINI";
        public static string FibreMini = "OS-MINIFB";
        public static string ExTemp = "OSAT";
        public static string PyroMiniUSB = "OS-MINIUSB";
        public static string PyroMiniBus = "OS-MINIHUB";
        
        public static string CI5344_Digi = "CI5344 Digi";

        /// <summary>
        /// This is a fixed literal, so changing Name or PyroMiniUSB does not change it.
        /// </summary>
        public static string PyroMiniUSB_USBName = "Examplo OS-MINIUSB";

        public static Boolean PyroBus_Supported = true;
        public static Boolean PyroMini_Supported = true;
        public static Boolean FibreMini_Supported = true;
        public static Boolean ExTemp_Supported = true;
        public static Boolean PyroMiniUSB_Supported = true;
        public static Boolean PyroMiniBus_Supported = true;
        public static Boolean CI5344_Digi_Supported = false;

        static OEM()
        {
            Assembly _assembly;
            System.IO.Stream _imageStream;
            
            _assembly = Assembly.GetExecutingAssembly();
            // If no resource has this name, the stream is null and the Bitmap constructor throws,
            // which surfaces as a TypeInitializationException on first use of OEM.
            _imageStream = _assembly.GetManifestResourceStream("PelbeDex.Images.Omega Logo White on Black.png");
            // A copy, because a bitmap needs its source stream for as long as it is drawn.
            using (Bitmap image = new Bitmap(_imageStream))
                OEM.Logo = new Bitmap(image);
            _imageStream.Close();

        }

    }


}
