// Stand-in for lzip (the native zip plugin the model viewer unpacks zipped models with): keeps the code page for
// entry names the app sets (65001, UTF-8); the stand-in TriLib reads zips itself with System.IO.Compression.
public static class lzip
{
    public static int Encoding { get; private set; } = 65001;

    /// <summary>
    /// This stub only stores the code page.
    /// </summary>
    public static void setEncoding(int codePage)
    {
        Encoding = codePage;
    }
}
