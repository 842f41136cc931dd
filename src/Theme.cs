/*
 * Serializable color set for the smallest ball values and the main menu buttons.
 */
using System;
using UnityEngine;

[Serializable]
public class Theme
{
    public Color Ball_2, Ball_4, Ball_8, Ball_16, Ball_32;
    public Color MainMenuShopButtonBackground;
    public Color MainMenuShopButtonIcon;
    public Color MainMenuPlayButtonBackground;
}
