using UnityEngine;

/// <summary>
/// Power-ups bought with diamonds in formBuyPowerUp.
/// </summary>
public class BoughtPowerUp : MonoBehaviour
{
    /// <summary>
    /// Credits qtde uses at once; the bar slot shows the new count on its next Update and
    /// formBuyPowerUp saves when it closes. position is where the purchase was made.
    /// </summary>
    public static void Spawn(Vector3 position, LevelPowerUp levelPowerUp, int qtde)
    {
        levelPowerUp.PowerUpSave.Qtde += qtde;
    }
}
