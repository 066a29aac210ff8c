using UnityEngine;

/// <summary>
/// Idle pulse of an on-board power-up: the scale swells by up to Size and back while enabled, and
/// returns to one when disabled.
/// </summary>
public class TokenPowerUpAnimation : MonoBehaviour
{
    public float Size = 0.05f;
    public float Speed = 0.1f;

    void Update()
    {
        transform.localScale = Vector3.one * (1 + Mathf.PingPong(Time.time * Speed, Size));
    }

    void OnDisable()
    {
        transform.localScale = Vector3.one;
    }
}
