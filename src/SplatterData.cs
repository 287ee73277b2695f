using UnityEngine;

/// <summary>
/// Settings asset for splatter effects. It stores a prefab, sprite choices, count per emission,
/// min/max pairs for random scale, Z rotation, colour intensity and alpha, fade-in and fade-out
/// timings, a position spread, and a base colour.
/// </summary>
public class SplatterData : ScriptableObject
{
    [Header( "Splatter Prefab (make sure it's using Splatter Material):" )]
    public GameObject SplatterPrefab;

    [Header( "Different sprites to add variety to the Splatters" )]
    public Sprite[] SplatterSprites;

    [Header( "How many Splatters do we leave each time" )]
    public int NumberOfSplattersPerEmission;

    [Header( "Scale, will be randomized between these two values:" )]
    public float MinScale; 
    public float MaxScale;

    [Header( "Z-Rotation, will be randomized between these two values:" )]
    public float MinAngle;
    public float MaxAngle;

    [Header( "Color, Intensitity will be randomized between these two values:" )]
    public float MinIntensity;
    public float MaxIntensity;

    /// <summary>
    /// Range only limits the inspector slider to 0 to 1; values set from code are not clamped.
    /// </summary>
    [Header( "Alpha, will be randomized between these two values (Min is 0, Max is 1):" )]
    [Range( 0.0f, 1.0f )]
    public float MinAlpha;
    [Range( 0.0f, 1.0f )]
    public float MaxAlpha;


    [Header( "Fade In Settings:" )]
    public bool FadesIn;
    /// <summary>
    /// This tooltip belongs to FadeInDuration below, because attributes attach to the next field.
    /// </summary>
    [Tooltip( "How long does it take until the system reaches the Final Scale?" )]

    public float FadeInDuration;
    /// <summary>
    /// A value of 0 starts the fade-in from nothing, and values up to 1 start from a fraction of
    /// the final scale.
    /// </summary>
    [Tooltip( "Fade in starts from Scale 0, or grows from other initial scale?" )]
    [Range( 0.0f, 1.0f )]
    public float FadeInStartingScale;

    [Header( "Fade Out Settings:" )]
    public bool FadesOut;
    [Tooltip( "Time until Fade out starts" )]
    public float SecondsUntilFadeOutStarts;

    [Tooltip( "Once FadeOut starts, how long until the Splatter dissappears" )]
    public float FadeOutDuration;

    [Header( "RandomRange Settings:" )]
    public float RandomPosRange;

    [Header( "Splatter Color Settings:" )]
    public Color SplatterColor;

}
