using DG.Tweening;
using UnityEngine;

/// <summary>
/// Zoom of the board camera. AcabaZoom ends a zoom at once and puts the camera back.
/// </summary>
public class BoardCamera : MonoBehaviour
{
    public static BoardCamera instance;

    Vector3 StartPosition;
    Vector3 StartScale;

    void Awake()
    {
        instance = this;
        StartPosition = transform.localPosition;
        StartScale = transform.localScale;
    }

    public void AcabaZoom()
    {
        transform.DOKill();
        transform.localPosition = StartPosition;
        transform.localScale = StartScale;
    }
}
