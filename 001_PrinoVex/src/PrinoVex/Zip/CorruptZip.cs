/*
 * A plain record of one archive member's name, original and real offsets and sizes, CRC and
 * uncompressed size.
 */
using System.Xml.Schema;
using System.Windows.Forms;
using SevenZip;

namespace PrinoVex.Zip
{
    public class CorruptZip
    {
        internal string FileName;
        internal int OrgOffset;
        internal int RealOffset;
        internal int OrgSize;
        internal int RealSize;
        internal int Crc;
        internal int UnCompressedSize;
    }
}
