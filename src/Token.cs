public static class TipoTokenExtensions
{
    public static bool IsKeyOrLock(this TipoToken tipo) => tipo.IsKey() || tipo.IsLock();

    /// <summary>
    /// The range checks here and in TokenInfo depend on enum declaration order, so a new key, lock,
    /// obstacle, earth or board power-up kind must be declared inside its range or it will be
    /// misclassified.
    /// </summary>
    public static bool IsKey(this TipoToken tipo) => tipo >= TipoToken.Key1 && tipo <= TipoToken.Key4;

    public static bool IsLock(this TipoToken tipo) => tipo >= TipoToken.Lock1 && tipo <= TipoToken.Lock4;

    public static bool IsObstacle(this TipoToken tipo) => tipo >= TipoToken.Rock && tipo <= TipoToken.EarthBomb;

    /// <summary>
    /// This is a sub-range of IsObstacle that ends at Imp, so every kind declared between Rock and
    /// Imp counts as an obstacle that cannot fall.
    /// </summary>
    public static bool IsObstacleCannotFall(this TipoToken tipo) => tipo >= TipoToken.Rock && tipo <= TipoToken.Imp;

    public static bool IsBoardPowerUp(this TipoToken tipo) => tipo >= TipoToken.BoardPowerUp_Dynamite && tipo <= TipoToken.BoardPowerUp_TNTBarrel;
}

[System.Serializable]
public class TokenInfo
{
    public bool NaoPodeSelecionar = false;
    public TipoToken TipoToken;
    public string TokenSprite;
    public void Configure(TipoToken _tipo)
    {
        // NaoPodeSelecionar is reset on every call because only the earth kinds set it, and a
        // reused instance would otherwise carry the flag over to its new kind.
        NaoPodeSelecionar = false;
        TipoToken = _tipo;

        // Board power-ups and big rocks do not set PodeCair, and LevelItem sets nothing, so they
        // keep whatever PodeCair held before this call. On a fresh object that is the
        // initializer's true.
        switch (_tipo)
        {
            case TipoToken.Token:
                PodeCair = true;
                // An empty sprite name marks a plain token, whose look is not chosen by this
                // switch.
                TokenSprite = "";
                break;
            case TipoToken.Rock:
                PodeCair = false;
                TokenSprite = "rock_01";
                break;
            case TipoToken.StoneLava:
                PodeCair = false;
                TokenSprite = "stone_lava";
                break;
            case TipoToken.Box:
                PodeCair = false;
                TokenSprite = "box";
                break;
            case TipoToken.Metal:
                PodeCair = false;
                TokenSprite = "metal_01";
                break;
            case TipoToken.Imp:
                PodeCair = false;
                TokenSprite = "imp";
                break;
            // Earth kinds fall but cannot be selected. Dynamite, TNT barrel and bomb earth all
            // share the plain earth sprite, so the board cannot show them apart by sprite.
            case TipoToken.Earth:
                PodeCair = true;
                TokenSprite = "earth_01";
                NaoPodeSelecionar = true;
                break;
            case TipoToken.EarthGoldNugget:
                PodeCair = true;
                TokenSprite = "earth_gold_nugget_1";
                NaoPodeSelecionar = true;
                break;
            case TipoToken.EarthDynamite:
                PodeCair = true;
                TokenSprite = "earth_01";
                NaoPodeSelecionar = true;
                break;
            case TipoToken.EarthTNTBarrel:
                PodeCair = true;
                TokenSprite = "earth_01";
                NaoPodeSelecionar = true;
                break;
            case TipoToken.EarthBomb:
                PodeCair = true;
                TokenSprite = "earth_01";
                NaoPodeSelecionar = true;
                break;
            case TipoToken.Key1:
            case TipoToken.Key2:
            case TipoToken.Key3:
            case TipoToken.Key4:
                PodeCair = true;
                TokenSprite = "key";
                break;
            case TipoToken.Lock1:
            case TipoToken.Lock2:
            case TipoToken.Lock3:
            case TipoToken.Lock4:
                PodeCair = false;
                TokenSprite = "lock";
                break;
            case TipoToken.BoardPowerUp_Dynamite:
                TokenSprite = "dynamite";
                // LevelUI.instance is checked because Configure can run when no level UI exists,
                // for example while data is deserialized. The flag is only ever set to 1 here,
                // never cleared.
                if (LevelUI.instance)
                    LevelUI.instance.LevelTutorial.TemBonusPowerUp = 1;
                break;
            case TipoToken.BoardPowerUp_Bomb:
                TokenSprite = "bomb";
                if (LevelUI.instance)
                    LevelUI.instance.LevelTutorial.TemBonusPowerUp = 1;
                break;
            case TipoToken.BoardPowerUp_TNTBarrel:
                TokenSprite = "tnt_barrel";
                if (LevelUI.instance)
                    LevelUI.instance.LevelTutorial.TemBonusPowerUp = 1;
                break;
            case TipoToken.Bigrock_01:
                TokenSprite = "bigrock_01_1";
                PodeCair = false;
                break;
            case TipoToken.Bigrock_02:
                TokenSprite = "bigrock_02_1";
                PodeCair = false;
                break;
            case TipoToken.Bigrock_03:
                TokenSprite = "bigrock_03_1";
                PodeCair = false;
                break;
            case TipoToken.Bigrock_04:
                TokenSprite = "bigrock_04_1";
                PodeCair = false;
                break;
            case TipoToken.Bigrock_05:
                TokenSprite = "bigrock_05_1";
                PodeCair = false;
                break;
            case TipoToken.Bigrock_06:
                TokenSprite = "bigrock_06_1";
                PodeCair = false;
                break;
            case TipoToken.Bigrock_07:
                TokenSprite = "bigrock_07_1";
                PodeCair = false;
                break;
            case TipoToken.Bigrock_08:
                TokenSprite = "bigrock_08_1";
                PodeCair = false;
                break;
            case TipoToken.PowerUpHammer:
                TokenSprite = "powerup_hammer";
                PodeCair = true;
                break;
            case TipoToken.PowerUpLightning:
                TokenSprite = "powerup_lighning";
                PodeCair = true;
                break;
            case TipoToken.PowerUpStake:
                TokenSprite = "powerup_stake";
                PodeCair = true;
                break;
            case TipoToken.PowerUpTorch:
                TokenSprite = "powerup_torch";
                PodeCair = true;
                break;
            case TipoToken.PowerUpWand:
                TokenSprite = "powerup_wand";
                PodeCair = true;
                break;
            case TipoToken.PowerUpWhirlwind:
                TokenSprite = "powerup_whirlwind";
                PodeCair = true;
                break;
            case TipoToken.LevelItem:
                break;
        }
    }
    /// <summary>
    /// This repeats TipoTokenExtensions.IsKey and IsBoardPowerUp, so any change to those ranges
    /// must be made in both places.
    /// </summary>
    public bool IsKey => TipoToken >= TipoToken.Key1 && TipoToken <= TipoToken.Key4;
    public bool IsOnboardPowerUp => TipoToken >= TipoToken.BoardPowerUp_Dynamite && TipoToken <= TipoToken.BoardPowerUp_TNTBarrel;

    /// <summary>
    /// Earth through EarthBomb is the upper part of the IsObstacle range, so earth kinds also count
    /// as obstacles.
    /// </summary>
    public bool IsEarth => TipoToken >= TipoToken.Earth && TipoToken <= TipoToken.EarthBomb;

    public bool PodeCair = true;
}
