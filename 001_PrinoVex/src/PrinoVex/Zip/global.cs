/*
 * Holds the shared flag ZipFile sets when its rescan branch runs.
 */
namespace PrinoVex.Zip
{
    public static class global
    {
        public static bool DataFlag=false;
    }
}
