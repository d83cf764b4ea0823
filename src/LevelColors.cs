/*
 * Holds a level's palette: two main colors, a shadow color, a line color that starts white and a
 * background color that starts fully transparent. Each setter raises OnColorsChanged so listeners
 * can repaint.
 */
using System;
using UnityEngine;

public class LevelColors {
    public LevelColors() {
        LineColor = Color.white;
        BackgroundColor = new Color(0, 0, 0, 0);
    }

    public event Action OnColorsChanged;

    public Color Color1 { get; private set; }

    public Color Color2 { get; private set; }

    public Color ShadowColor { get; private set; }

    public Color LineColor { get; private set; }

    public Color BackgroundColor { get; private set; }

    /// <summary>
    /// Sets all three colors together and fires a single notification; until it is called they keep
    /// the default all-zero Color.
    /// </summary>
    public void SetColors(Color color1, Color color2, Color shadowColor) {
        Color1 = color1;
        Color2 = color2;
        ShadowColor = shadowColor;
        NotifyColorsChanged();
    }

    public void SetLineColor(Color color) {
        LineColor = color;
        NotifyColorsChanged();
    }

    public void SetBackgroundColor(Color color) {
        BackgroundColor = color;
        NotifyColorsChanged();
    }

    private void NotifyColorsChanged() {
        if (OnColorsChanged != null) {
            OnColorsChanged();
        }
    }
}
