/*
 * Holds a list of game log records and renders it two ways. The first is a fixed-width,
 * color-tagged text table for a TextMesh Pro label, built from a header row and one row per
 * record. The second is a semicolon-separated CSV file that is written to the save folder and then
 * opened. The FormatString overloads pad or cut each cell to its column width so the rows line up.
 * The string overload also turns "True" and "False" into a marked or blank cell and colors two
 * difficulty names.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
[Serializable]
public class GameLogs
{
    public List<GameLog> GameLogsList = new List<GameLog>();

    public string Titles()
    {
        var t = string.Format("{0}{1}{2}{3}{4}{5}{6}{7}{8}{9}\n",
            FormatString("Version"),
            FormatString("Level", 10),
            FormatString("User", 10),
            FormatString("Game Mode", 12),
            FormatString("Difficulty", 12),
            FormatString("Time", 7),
            FormatString("Rem. Time", 10),
            FormatString("Moves", 6),
            FormatString("M.Left", 7),
            FormatString("Coins", 10)
        );
        return t;
    }

    public string ToText()
    {
        // The monospace tag gives every character the same advance, so padded cells line up; it is
        // opened once and covers all rows.
        var t = "<mspace=0.65em>";
        foreach (var glog in GameLogsList)
        {
            t += string.Format("{0}{1}{2}{3}{4}{5}{6}{7}{8}{9}\n",
                FormatString(glog.GameVersion.Replace(" Beta", "")),
                FormatString(glog.Level, 10),
                FormatString(glog.UserName, 10),
                FormatString(glog.GameMode, 12),
                FormatString(glog.Difficulty, 12),
                "<color=green>" + FormatTime(glog.Time) + "</color>",
                "<color=green>" + FormatTime(glog.TimeLeft, 10) + "</color>",
                "<color=yellow>" + FormatString(glog.Movements, 6) + "</color>",
                "<color=yellow>" + FormatString(glog.MovementsLeft, 7) + "</color>",
                FormatString(glog.Coins, 10)
            );
        }

        return t;
    }

    public void ExportToExcel()
    {
        // Values go in raw, with no padding, color tags or quoting, separated by semicolons.
        string csv = "Version;Level;User Name;Game Mode;Difficulty;Time;Time Left;Movements; Movements Left;Coins\n";

        foreach (var glog in GameLogsList)
        {
            csv += string.Format("{0};{1};{2};{3};{4};{5};{6};{7};{8};{9}\n",
                glog.GameVersion.Replace(" Beta", ""),
                glog.Level,
                glog.UserName,
                glog.GameMode,
                glog.Difficulty,
                glog.Time,
                glog.TimeLeft,
                glog.Movements,
                glog.MovementsLeft,
                glog.Coins
            );
        }

        // Each export writes over the same logs.csv in the save folder.
        string path = System.IO.Path.Combine(Main.main.SaveFolder, "logs.csv");

        // Escrever no arquivo .csv
        System.IO.File.WriteAllText(path, csv);

        // Abrir o arquivo (opcional, depende da plataforma)

        Application.OpenURL(path);
    }


    public string FormatTime(int time, int size = 7)
    {
        return GameUtils.SecondsToTimeTextWithOutLabels(time).PadRight(size);
    }

    public string FormatString(int text, int size = 10)
    {
        string t = text.ToString();
        t = t.PadRight(size);
        // Padding only lengthens a string, so a longer number is cut instead, for example 1234567
        // at size 6 becomes "123456".
        if (t.Length > size)
        {
            t = t.Substring(0, size);
        }

        return t;
    }

    public string FormatString(string text, int size = 10)
    {
        // "True" and "False" become 7-character cells, marked or blank, whatever size is asked
        // for.
        if (text == "True")
        {
            return "   X   ";
        }

        if (text == "False")
        {
            return "       ";
        }
        // Color tags add no visible width, so padding the text inside them keeps the column
        // aligned.
        if (text == "Advanced")
        {
            return "<color=green>" + text.PadRight(size) + "</color>";
        }
        if (text == "Expert")
        {
            return "<color=red>" + text.PadRight(size) + "</color>";
        }
        if (text.Length > size)
        {
            text = text.Substring(0, size);
        }

        return text.PadRight(size);
    }
}
