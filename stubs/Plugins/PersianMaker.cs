// Stand-in for PersianMaker, which shapes Persian letters; no served package does, so the text is returned as it is.
public static class PersianMaker
{
    public static string ToPersian(string text) => text;
}
