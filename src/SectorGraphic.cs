using UnityEngine;

/// <summary>
/// The progress ring: a sector of Degrees, 0 to 360.
/// </summary>
public class SectorGraphic : MonoBehaviour
{
    public float Degrees { get; set; }
}
