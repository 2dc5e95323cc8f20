/*
 * Checks that MD5Helper.CalcMD5 gives one uppercase hex digest for the text "abc", for its UTF-8
 * bytes and for a stream over those same bytes.
 */
using System.IO;
using System.Text;
using Xunit;

public class MD5HelperTests
{
    [Fact]
    public void StringBytesAndStreamFormsGiveTheSameUppercaseDigest()
    {
        byte[] bytes = Encoding.UTF8.GetBytes("abc");
        string fromString = MD5Helper.CalcMD5("abc");
        Assert.Equal("900150983CD24FB0D6963F7D28E17F72", fromString);
        Assert.Equal(fromString, MD5Helper.CalcMD5(bytes));
        Assert.Equal(fromString, MD5Helper.CalcMD5(new MemoryStream(bytes)));
    }
}
