using System.Text;
using System.IO;
using System.Security.Cryptography;
public class MD5Helper
{
    /// <summary>
    /// Pass a byte array to use MD5
    /// </summary>
    public static string CalcMD5(byte[] buffer)
    {
        using (MD5 md5 = MD5.Create())
        {
            byte[] md5Bytes = md5.ComputeHash(buffer);
            return BytesToString(md5Bytes);
        }
    }

    private static string BytesToString(byte[] md5Bytes)
    {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < md5Bytes.Length; i++)
        {
            // "X2" writes each byte as two uppercase hex digits, so the 16-byte digest becomes 32
            // characters; byte 0x0A becomes "0A".
            sb.Append(md5Bytes[i].ToString("X2"));
        }
        return sb.ToString();
    }
    /// <summary>
    /// Pass a string to use MD5
    /// </summary>
    public static string CalcMD5(string str)
    {
        // The text is hashed as UTF-8, so it matches the byte[] overload given the UTF-8 bytes of
        // the same text.
        byte[] buffer = Encoding.UTF8.GetBytes(str);
        return CalcMD5(buffer);
    }

    /// <summary>
    /// Pass a stream to use MD5
    /// </summary>
    public static string CalcMD5(Stream stream)
    {
        using (MD5 md5 = MD5.Create())
        {
            // Reads from the stream's current position to its end and does not rewind it.
            byte[] md5Bytes = md5.ComputeHash(stream);
            return BytesToString(md5Bytes);
        }
    }
}
