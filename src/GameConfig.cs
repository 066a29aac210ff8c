using System;

/// <summary>
/// Build settings, set on Main in the Inspector: edition switches, language, publisher and
/// version.
/// </summary>
[Serializable]
public class GameConfig
{
    public GameVersion GameVersion = new GameVersion();
    public GameDate VersionDate = new GameDate(DateTime.Today);
    public Publisher Publisher;
    public GameLanguage GameLanguage;

    /// <summary>
    /// Demo locks the levels above 50; FullGame is the bought edition.
    /// </summary>
    public bool Demo;
    public bool FullGame;
    public bool LevelEditor;
    public bool CheatMode;
    public bool CanViewLogs;
    public bool LogLevelsInfoOnTheCloud;
    public bool ExternalTranslation;
}
