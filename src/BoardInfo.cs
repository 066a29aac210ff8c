/*
 * Holds a level's serializable setup: the token names allowed, the difficulty, counts of each
 * obstacle and item kind, the board's offsets and size, and its limits on moves and time. LevelUI
 * reads the limits from it every frame to show what remains.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BoardInfo
{

    [Header("Config")]
    public List<string> AvailableTokens;



    public Difficulty Difficulty;

    [Header("Totals")]
    public int TotalGold;
    public int TotalMoss;
    public int TotalEarth;
    public int TotalEarthGoldNugget;
    public int TotalEarthBomb;
    public int TotalEarthTNTBarrel;
    public int TotalEarthDynamite;
    public int TotalMetal;
    public int TotalChain;
    public int TotalIce;
    public int TotalBox;
    public int TotalImp;
    public int TotalBigRock;
    public int TotalRock;
    public int TotalStoneLava;
    public int TotalLevelItems;

    public int Background = 1;
    public int Offsetx;
    public int Offsety;
    public int TabHeight;
    public int TabWidth;
    public int TotalColunas;
    public int TotalLinhas;
    public int Level = -1;
    /// <summary>
    /// LevelUI shows this minus Statistics.Movements, so with the default 100 and 37 moves made the
    /// label reads 63.
    /// </summary>
    public int MovementsLimit = 100;
    public int TimeLimit = 120;
    public bool AutoCalculateScore = true;
    public bool AutoCalculateScoreTime = true;
    public int MaxLevelItems = 4;
}
