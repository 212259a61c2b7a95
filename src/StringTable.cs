namespace CyvaRex
{
    /// <summary>
    /// The plug-in's hidden strings. Their texts are not in this source, so each entry reads as its
    /// own number: the tag option is "554" (tags kept and put back) or "520" (tags stripped).
    /// </summary>
    public static class StringTable
    {
        public static string Get(int number)
        {
            return number.ToString();
        }
    }
}
