/// <summary>
/// Kind of piece on a tab. Stored as a number in level files, so values must not move. The range
/// checks of TipoTokenExtensions and TokenInfo depend on this order.
/// </summary>
public enum TipoToken
{
    NoToken,
    Token,
    Rock,
    StoneLava,
    Box,
    Metal,
    Imp,
    Earth,
    EarthGoldNugget,
    EarthDynamite,
    EarthTNTBarrel,
    EarthBomb,
    BoardPowerUp_Dynamite,
    BoardPowerUp_Bomb,
    BoardPowerUp_TNTBarrel,
    Key1,
    Key2,
    Key3,
    Key4,
    Lock1,
    Lock2,
    Lock3,
    Lock4,
    Bigrock_01,
    Bigrock_02,
    Bigrock_03,
    Bigrock_04,
    Bigrock_05,
    Bigrock_06,
    Bigrock_07,
    Bigrock_08,
    PowerUpHammer,
    PowerUpLightning,
    PowerUpStake,
    PowerUpTorch,
    PowerUpWand,
    PowerUpWhirlwind,
    LevelItem,
    TotemIce,
    Sandbag
}

/// <summary>
/// What traps a token on its tab. None must stay 0: an empty tab saves the default.
/// </summary>
public enum TabObstacle
{
    None,
    Chain,
    Ice,
    BigRock
}

/// <summary>
/// What a level goal counts. EmptyGoal means no goal; Token1..Token6 are the level's available
/// tokens in order.
/// </summary>
public enum BoardGoalType
{
    EmptyGoal,
    GoldenTile,
    Token1,
    Token2,
    Token3,
    Token4,
    Token5,
    Token6,
    Box,
    Chain,
    Rock,
    Earth,
    Metal,
    Ice,
    GoldNugget,
    Grass
}

public enum BoardStatus
{
    bsShowing,
    bsPlaying,
    bsCompletedWaitFinish,
    bsCompleted,
    bsNotCompleted
}

public enum Difficulty
{
    Casual,
    Expert
}

public enum GameMode
{
    gmRelaxed,
    gmChallenge,
    gmTimed
}

/// <summary>
/// The four power-ups of the level bar, in slot order.
/// </summary>
public enum LevelPowerUps
{
    Wand,
    Hammer,
    Whirlpool,
    Trident
}

public enum HintArrowDirection
{
    Left,
    Right,
    Up,
    Down
}

/// <summary>
/// The level editor's brush, set per button.
/// </summary>
public enum EditorOperation
{
    CreateTab,
    Token,
    Key,
    Lock,
    Gold,
    Grass,
    Rock,
    StoneLava,
    Box,
    Metal,
    Imp,
    Bigrock,
    Ice,
    Chain,
    Earth,
    EarthGoldNugget,
    Earth_TNTBarrel,
    Earth_Dynamite,
    Earth_Bomb,
    PortalIN,
    PortalOUT,
    PowerUp_Dynamite,
    PowerUp_TNTBarrel,
    PowerUp_Bomb,
    LevelItem,
    NoSpawn,
    EmptyAtStart,
    PowerUpHammer,
    PowerUpLightning,
    PowerUpStake,
    PowerUpTorch,
    PowerUpWand,
    PowerUpWhirlwind
}

/// <summary>
/// AutoDetect keeps the saved or system language.
/// </summary>
public enum GameLanguage
{
    AutoDetect,
    English,
    French,
    German,
    Spanish,
    Dutch,
    Italian,
    Portuguese
}

public enum Publisher
{
    GreenSauceGames,
    BigFish,
    GameHouse,
    SAD,
    IWIN,
    Alawar,
    Immanitas,
    Wildtangent,
    Intenium
}

/// <summary>
/// Which player value a PlayerLabel shows.
/// </summary>
public enum PlayerLabelInfo
{
    Level,
    LevelFormatted,
    Score,
    Coins,
    Diamonds
}

public enum AnimatedValueEnum
{
    Gold,
    Diamond
}

/// <summary>
/// How a dialog comes in and goes out: a fade with a bounce, or a move up from below.
/// </summary>
public enum ShowDialogEffect
{
    Fade,
    Move
}
