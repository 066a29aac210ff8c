/*
 * Holds a serializable version number and formats it as text. A build of 0 or less is left out,
 * giving for example "2.3" rather than "2.3.0". A major of 0 or less adds " Beta", so the defaults
 * read "0.1 Beta".
 */
using System;

[Serializable]
public class GameVersion
{
    public int Major;
    public int Minor = 1;
    public int Build;

    public string GameVersionAsText
    {
        get
        {
            if (Build <= 0)
                return Major + "." + Minor;
            return string.Format("{0}.{1}.{2}", Major, Minor, Build);
        }
    }

    public string GameVersionAsTextWithBetaLabel
    {
        get
        {
            if (Major <= 0)
                return GameVersionAsText + " Beta";
            return GameVersionAsText;
        }
    }
}
