/* Stand-in for PrinoVexZipLib.dll, the native inflater that PrinoVex.Zip.ZipFile calls:
   inflates the raw deflate data of a zip entry with zlib. */
#define uncompress zlib_uncompress
#include <zlib.h>
#undef uncompress

/* Inflates sourceLen bytes of raw deflate data into dest, which holds *destLen bytes; writes the
   number of bytes produced into *destLen. Returns 0 on success, else zlib's error code. */
int uncompress(unsigned char *dest, int *destLen, const unsigned char *source, int sourceLen)
{
    z_stream stream = {0};
    int result;

    stream.next_in = (unsigned char *)source;
    stream.avail_in = (unsigned int)sourceLen;
    stream.next_out = dest;
    stream.avail_out = (unsigned int)*destLen;
    result = inflateInit2(&stream, -MAX_WBITS);
    if (result != Z_OK)
        return result;
    result = inflate(&stream, Z_FINISH);
    *destLen = (int)stream.total_out;
    inflateEnd(&stream);
    return result == Z_STREAM_END ? Z_OK : (result == Z_OK ? Z_BUF_ERROR : result);
}
