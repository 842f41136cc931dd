/*
 * Holds the available themes and picks the active one from the saved index, which defaults to 7
 * and is clamped into the array's range.
 */
using UnityEngine;

public class ThemeManager : MonoBehaviour
{
    public static ThemeManager instance;
    public Theme[] themes;
    public Color[] BallColors;

    public Theme theme
    {
        get { return themes[Mathf.Clamp(PlayerPrefs.GetInt("Theme", 7), 0, themes.Length - 1)]; }
    }

    void Awake()
    {
        instance = this;
    }
}
