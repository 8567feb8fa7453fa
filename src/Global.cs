/*
 * Shared GUI helpers that map an 800×480 layout onto the real screen. A static constructor
 * computes one ScreenScale on first use and builds a one-pixel texture for overlays. The Scaled
 * methods multiply rectangles by ScreenScale themselves, while the Centered methods only offset
 * from the screen center and rely on Scale having set the GUI matrix. ScaleGui rescales legacy
 * GUITexture and GUIText objects in place.
 */
using UnityEngine;

public static class Global {
    static Global() {
        float width = 800.0f;
        float height = 480.0f;

        // Uses the larger of the two ratios so the layout fills the screen: at 1280×720, width
        // gives 1.6 and height gives 1.5, so ScreenScale is 1.6. The screen size is read only
        // once, when the class is first used.
        if ((Screen.width / width) >= (Screen.height / height)) {
            ScreenScale = Screen.width / width;
        } else {
            ScreenScale = Screen.height / height;
        }

        Black = new Texture2D(1, 1);
        Black.SetPixel(1, 1, Color.black);
        Black.Apply();
    }

    public static float ScreenScale { get; private set; }
    public static Texture2D Black { get; private set; }

    public static void ShadowBackground(float alpha = 0.5f) {
        // Only the alpha of GUI.color changes, and it is reset to white afterwards so later GUI
        // draws are not faded.
        GUI.color = new Color(1, 1, 1, Mathf.Clamp01(alpha));
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), Black);
        GUI.color = Color.white;
    }

    public static void DrawTextureScaled(Rect position, Texture image) {
        GUI.DrawTexture(new Rect(position.x * ScreenScale, position.y * ScreenScale, position.width * ScreenScale,
            position.height * ScreenScale), image);
    }

    /// <summary>
    /// The position is relative to the screen center and is not multiplied by ScreenScale; after
    /// Scale, the GUI matrix does the scaling around the same center.
    /// </summary>
    public static void DrawTextureCentered(Rect position, Texture image) {
        GUI.DrawTexture(new Rect(Screen.width / 2.0f + position.x, Screen.height / 2.0f + position.y, position.width,
            position.height), image);
    }

    public static void LabelScaled(Rect position, string text, GUIStyle style) {
        GUI.Label(new Rect(position.x * ScreenScale, position.y * ScreenScale, position.width * ScreenScale,
            position.height * ScreenScale), text, style);
    }

    public static void LabelCentered(Rect position, string text, GUIStyle style) {
        GUI.Label(new Rect(Screen.width / 2.0f + position.x, Screen.height / 2.0f + position.y, position.width,
            position.height), text, style);
    }

    public static bool ButtonScaled(Rect position, string text, GUIStyle style) {
        return GUI.Button(new Rect(position.x * ScreenScale, position.y * ScreenScale, position.width * ScreenScale,
            position.height * ScreenScale), text, style);
    }

    public static bool ButtonCentered(Rect position, string text, GUIStyle style) {
        return GUI.Button(new Rect(Screen.width / 2.0f + position.x, Screen.height / 2.0f + position.y, position.width,
            position.height), text, style);
    }

    /// <summary>
    /// Scales the GUI matrix around the screen center, so Centered coordinates work in 800×480
    /// units; Game calls it after rotating around the same pivot.
    /// </summary>
    public static void Scale() {
        GUIUtility.ScaleAroundPivot(new Vector2(ScreenScale, ScreenScale), new Vector2(Screen.width / 2.0f, Screen.height / 2.0f));
    }

    /// <summary>
    /// Multiplies the stored insets and offsets in place, so calling it twice on the same objects
    /// compounds the scale.
    /// </summary>
    public static void ScaleGui() {
        foreach (GUITexture texture in Object.FindObjectsOfType(typeof(GUITexture))) {
            texture.pixelInset = new Rect(texture.pixelInset.x * ScreenScale, texture.pixelInset.y * ScreenScale,
                texture.pixelInset.width * ScreenScale, texture.pixelInset.height * ScreenScale);
        }

        foreach (GUIText text in Object.FindObjectsOfType(typeof(GUIText))) {
            text.pixelOffset = new Vector2(text.pixelOffset.x * ScreenScale, text.pixelOffset.y * ScreenScale);
        }
    }
}
