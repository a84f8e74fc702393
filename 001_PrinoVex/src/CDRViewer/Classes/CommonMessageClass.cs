using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Logger;
using System.IO;
using System.Drawing;

namespace CDRViewer.Classes
{
    /// <summary>
    /// App-wide state shared through static fields. The product and link values are defaults that
    /// Settings.ReadAppSettings overwrites from the config file.
    /// </summary>
    static class CommonMessageClass
    {
        /// <summary>
        /// Static field initializers run in textual order on first access to this class. The logger
        /// therefore exists before any other member is used.
        /// </summary>
        public static ExceptionLogger ObjLogger = new ExceptionLogger("ErrorWarning.log");
        internal static string ProductName = "CDR Recovery";
        internal static string CompanyName = "PrinoVex";
        internal static string Version = "4.0";
        internal static string YEAR = "2024";
        internal static string VersionSequence = "";
        internal static string HelpURL = "http://docs.vendor.example/cdr-recovery/";
        internal static string SupportURL = "https://secure.livechatinc.com/licence/YOUR_LICENSE_ID/open_chat.cgi";
        internal static string BuyURL = "http://www.vendor.example/cdr/recovery/";
        internal static string ProductURL = "http://www.vendor.example/cdr/recovery/";

        /// <summary>
        /// PCF File Name selected by User
        /// </summary>
        internal static string m_PCF_File_Name = String.Empty;
       
        /// <summary>
        /// A file path of selected image from gridview
        /// </summary>
        internal static string SelectedImagePath = null;

        /// <summary>
        /// File Path for Save the image files when exporting the Demo File
        /// </summary>
        internal static string DemoExportFilepath = null;

        /// <summary>
        /// Temp Folder File path for working of Converting images which stored inside the PCF file
        /// </summary>
        internal static string DestinationPath = null;

        /// <summary>
        /// Temporary folder path
        /// </summary>
        internal static string TempFolderPath = null;

        /// <summary>
        /// this field is used to signal that the export should stop
        /// </summary>
        internal static bool StopExport = false;

        /// <summary>
        /// this field is use in threading to track that any function is running or not
        /// </summary>
        internal static bool IsReadingData = false;

        /// <summary>
        /// A folder name represents current selected folder by user contains all the image source files
        /// </summary>
        internal static string CurrentSelectedFolder = null;

        /// <summary>
        /// A temporary path used to created and store temporary image by user command while preview the image from gridview
        /// </summary>
        internal static string TempImagePath = null;

        internal static int SliderMarker = 0;

        /// <summary>
        /// Condition for Demo Version
        /// </summary>
        internal static bool IsDemoversion = true;

        /// <summary>
        /// Check the if Demo Version contidion expired
        /// </summary>
        internal static bool IsDemoExpired = false;

        /// <summary>
        /// Save the bytes of .bmp and non-standard files
        /// </summary>
        internal static Byte[] ImageBytes = null;

        /// <summary>
        /// Save the bytes of 'No Preview Available' image which use when original index files couldn't be read
        /// which having either .bmp or nonstandard files
        /// </summary>
        internal static Byte[] NoPreviewImgBytes = null;

        /// <summary>
        /// Original Width of Image
        /// </summary>
        internal static int OriginalImg_Width = 0;

        /// <summary>
        /// Original Height of Image
        /// </summary>
        internal static int OriginalImg_Height = 0;

        internal static int DemoExportCount = 0;
        
        /// <summary>
        /// A field represent the Image file for preview which set when the zoom fit are properties are 
        /// need to be changed.
        /// </summary>
        internal static Image SourceImage = null;
        
        internal static Dictionary<int, string> DictShortcutKeys = new Dictionary<int, string>();

        /// <summary>
        /// A specified constant represent the signature of a file PNG (.PNG) file
        /// </summary>
        internal static int PNG_MARKER = 1196314761;

    }
}
