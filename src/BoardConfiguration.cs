/// <summary>
/// Serializable pair of board tuning integers: a fade-out speed and a QuedaSpeed value.
/// </summary>
[System.Serializable]
public class BoardConfiguration
{
    public int FadeOutSpeed = 5;
    public int QuedaSpeed = 400;
}
