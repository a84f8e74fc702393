using System.Windows.Forms;

namespace SysFramework.Tools
{
    public enum Choice
    {
        OK
    }

    public enum IconType
    {
        Info,
        Error
    }

    public static class SysUtil
    {
        /// <summary>
        /// Shows a modal message box captioned with the company and product names.
        /// </summary>
        public static void ShowAlert(string companyName, string productName, string message, Choice choice, IconType iconType)
        {
            MessageBox.Show(message, companyName + " " + productName, MessageBoxButtons.OK,
                iconType == IconType.Error ? MessageBoxIcon.Error : MessageBoxIcon.Information);
        }
    }
}
