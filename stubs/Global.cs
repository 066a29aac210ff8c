// Stand-in for Camera Play and 2DxFX (global namespace): screen effects without visuals.
using UnityEngine;

public static class CameraPlay
{
    public static Camera CurrentCamera;

    /// <summary>The viewport x (0 to 1) of a world position seen by CurrentCamera.</summary>
    public static float PosScreenX(Vector3 worldPos) => CurrentCamera != null ? CurrentCamera.WorldToViewportPoint(worldPos).x : 0.5f;

    public static float PosScreenY(Vector3 worldPos) => CurrentCamera != null ? CurrentCamera.WorldToViewportPoint(worldPos).y : 0.5f;

    public static void Pinch(float sx, float sy, float time, float size)
    {
    }

    public static void Shockwave(float sx, float sy, float time, float size)
    {
    }
}

public class _2dxFX_Shiny_Reflect : MonoBehaviour
{
    public float _Alpha = 1f;
}
