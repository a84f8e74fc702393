/*
 * Little-endian four-byte record signatures that ZipFile compares with values read from the
 * archive.
 */
namespace PrinoVex.Zip
{
    public class ZIP_CONSTANT
    {

        public const int ZIP_LOCAL_HEADER = 0x04034b50;

        public const int ZIP_CENTRAL_HEADER = 0x02014b50;

        public const uint ZIP_SPLIT_HEADER=0x08074b50;
    }
}
