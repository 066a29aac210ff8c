/*
 * Builds two fixed lists, selectable game languages and publishers, once in the static constructor
 * before any other use of the class. Language auto-detection is the first entry and is followed by
 * seven explicit languages. The publisher list has nine entries. Lists are filled in declaration
 * order, so any code that indexes them depends on this order.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using Object = UnityEngine.Object;

public static class PublisherAndLanguageExternsions
{
    public static List<GameLanguage> ListLanguages;

    public static List<Publisher> SitePublishers;

    static PublisherAndLanguageExternsions()
    {
        ListLanguages = new List<GameLanguage>();
        ListLanguages.Add(GameLanguage.AutoDetect);
        ListLanguages.Add(GameLanguage.English);
        ListLanguages.Add(GameLanguage.French);
        ListLanguages.Add(GameLanguage.German);
        ListLanguages.Add(GameLanguage.Spanish);
        ListLanguages.Add(GameLanguage.Dutch);
        ListLanguages.Add(GameLanguage.Italian);
        ListLanguages.Add(GameLanguage.Portuguese);

        SitePublishers = new List<Publisher>();
        SitePublishers.Add(Publisher.GreenSauceGames);
        SitePublishers.Add(Publisher.BigFish);
        SitePublishers.Add(Publisher.GameHouse);
        SitePublishers.Add(Publisher.SAD);
        SitePublishers.Add(Publisher.IWIN);
        SitePublishers.Add(Publisher.Alawar);
        SitePublishers.Add(Publisher.Immanitas);
        SitePublishers.Add(Publisher.Wildtangent);
        SitePublishers.Add(Publisher.Intenium);
    }
}
