/*
 * Builds one world's level selection screen at start as a 3 by 5 grid of GUITexture buttons.
 * Unlocked levels get a Button that loads their scene, a score strip and, when a time is saved, a
 * time label; locked levels get only a locked image. Unlock state, scores and times come from
 * PlayerPrefs keys built from World and the level number. Escape returns to the Menu scene.
 */
using System;
using UnityEngine;

public class LevelSelect : MonoBehaviour
{
    /// <summary>
    /// Levels are numbered row by row as i * column + j + 1, so row 0 holds 1 to 5 and row 2 holds
    /// 11 to 15.
    /// </summary>
    private int row = 3;
    private int column = 5;
    public AudioClip BackgroundClip;
    /// <summary>
    /// World letter used in object names, scene names and PlayerPrefs keys; IsLevelUnlocked only
    /// accepts A to E.
    /// </summary>
    public String World;

    private Font font10;
    private Font font20;
    private Font font40;

	// Use this for initialization
	private void Start ()
    {
        SoundManager.Instance.SetBackgroundClip(BackgroundClip);

        font10 = (Font) Resources.Load("Font/GretoonHighlight10", typeof(Font));
        font20 = (Font) Resources.Load("Font/GretoonHighlight20", typeof(Font));
        font40 = (Font) Resources.Load("Font/GretoonHighlight40", typeof(Font));

        // Create button and score for each level
        for (int i = 0; i < row; i++)
        {
            for (int j = 0; j < column; j++)
            {
                int numLevel = i * column + j + 1;

                // Button
                GameObject buttonObject = new GameObject("Button" + World + numLevel);
                GUITexture buttonBackground = buttonObject.AddComponent<GUITexture>();
                // Placed at screen center with zero scale, so pixelInset alone sets the rectangle
                // in pixels around the center.
                buttonBackground.transform.position = new Vector3(0.5f, 0.5f, 1);
                buttonBackground.transform.localScale = Vector3.zero;
                // With 5 columns the x offset is 10 + j * 80 - 200, from -190 for the first column
                // to 130 for the last. With 3 rows, y is 90 for the top row and -110 for the
                // bottom; buttons are 60 pixels square.
                buttonBackground.pixelInset = new Rect(10 + j * 80 + column * -40, -90 + i * -100 + row * 60, 60, 60);

                if (IsLevelUnlocked(World, numLevel))
                {
                    buttonBackground.texture = (Texture) Resources.Load("Menu/Level" + numLevel, typeof (Texture));

                    Button button = buttonObject.AddComponent<Button>();
                    button.textureHover = (Texture) Resources.Load("Menu/Level" + numLevel + "bis", typeof(Texture));
                    button.loadingTexture = (Texture) Resources.Load("Menu/Loading", typeof(Texture));
                    button.clickedSound = (AudioClip) Resources.Load("Sound/DripButton", typeof (AudioClip));
                    // The scene name is "Level" + World + number, for example LevelB7.
                    button.screenToLoad = "Level" + World + numLevel;

                    // Score
                    GameObject score = new GameObject("Score" + World + numLevel);
                    GUITexture scoreBackground = score.AddComponent<GUITexture>();
                    // The z values 1, 2 and 3 give the button, score strip and time text distinct
                    // depths where they overlap.
                    scoreBackground.transform.position = new Vector3(0.5f, 0.5f, 2);
                    scoreBackground.transform.localScale = Vector3.zero;
                    // The strip is 15 pixels high and sits just under its button, 20 pixels below
                    // the button's bottom edge.
                    scoreBackground.pixelInset = new Rect(10 + j * 80 + column * -40, -110 + i * -100 + row * 60, 60, 15);
                    // The saved score selects the texture; Menu/Drip0 is used when no score is
                    // stored.
                    scoreBackground.texture = (Texture) Resources.Load("Menu/Drip" + PlayerPrefs.GetInt("Level" + World + numLevel, 0), typeof(Texture));

                    // Time
                    float time = PlayerPrefs.GetFloat("Level" + World + numLevel + "Time", 0);
                    // A stored time of 0, or no stored time, means no label.
                    if (time > 0)
                    {
                        GameObject guiTime = new GameObject("Time" + World + numLevel);
                        GUIText guiText = guiTime.AddComponent<GUIText>();
                        guiText.transform.position = new Vector3(0.5f, 0.5f, 3);
                        guiText.transform.localScale = Vector3.zero;
                        // An x offset of 40 + j * 80 - 200 is the center of the button, which
                        // starts at 10 + j * 80 - 200 and is 60 wide.
                        guiText.pixelOffset = new Vector2(40 + j * 80 + column * -40, -80 + i * -100 + row * 60);
                        guiText.font = font10;
                        guiText.material.color = Color.blue;
                        guiText.anchor = TextAnchor.MiddleCenter;
                        // Whole seconds, then milliseconds padded to three digits: 12.5 gives
                        // "12:500".
                        guiText.text = Mathf.FloorToInt(time) + ":" + (Mathf.FloorToInt((time % 1) * 1000)).ToString("000");
                    }
                }
                else
                {
                    buttonBackground.texture = (Texture) Resources.Load("Menu/LevelLocked", typeof(Texture));
                }   
            }
        }

        // Create Title
        GameObject title = new GameObject("Title");
        GUIText guiTitle = title.AddComponent<GUIText>();
        guiTitle.transform.position = new Vector3(0.5f, 1, 1);
        guiTitle.transform.localScale = Vector3.zero;
        guiTitle.pixelOffset = new Vector2(0, -20);
        guiTitle.font = font40;
        guiTitle.material.color = new Color(240f/255f, 0.574f, 0);
        guiTitle.anchor = TextAnchor.UpperCenter;
        guiTitle.text = "Select Level";

        // Create TotalScore
        GameObject totalScore = new GameObject("TotalScore");
        GUIText guiTotalScore = totalScore.AddComponent<GUIText>();
        guiTotalScore.transform.position = new Vector3(0, 1, 2);
        guiTotalScore.transform.localScale = Vector3.zero;
        guiTotalScore.pixelOffset = new Vector2(100, -50);
        guiTotalScore.font = font20;
        guiTotalScore.material.color = new Color(240f / 255f, 0.574f, 0);
        guiTotalScore.anchor = TextAnchor.MiddleCenter;
        // Shows the stored TotalScore, or 0 when none is stored.
        guiTotalScore.text = PlayerPrefs.GetInt("TotalScore", 0).ToString();

        // Correct digital resolution
        Global.ScaleGui();
    }

    // Update is called once per frame
    private void Update()
    {
        // On Android, the back button has the keycode Excape (http://developer.android.com/guide/faq/commontasks/code-javascript-back-button.html)
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Load the menu scene
            Application.LoadLevel("Menu");
        }
    }

    private bool IsLevelUnlocked(string world, int num)
    {
        // Level 1 of A is always open, and level 1 of B to E opens once the previous world's level
        // 15 has a stored score. Other levels need a stored score for the previous level of the
        // same world; for example, World "C" with num 4 checks LevelC3. A missing key reads as -1,
        // so any stored value of 0 or more counts. Any other world returns false.
        switch (world)
        {
            case "A":
                if (num == 1) return true;
                return PlayerPrefs.GetInt("Level" + World + (num - 1), -1) >= 0;

            case "B":
                if (num == 1) return PlayerPrefs.GetInt("LevelA15", -1) >= 0;
                return PlayerPrefs.GetInt("Level" + World + (num - 1), -1) >= 0;

            case "C":
                if (num == 1) return PlayerPrefs.GetInt("LevelB15", -1) >= 0;
                return PlayerPrefs.GetInt("Level" + World + (num - 1), -1) >= 0;

            case "D":
                if (num == 1) return PlayerPrefs.GetInt("LevelC15", -1) >= 0;
                return PlayerPrefs.GetInt("Level" + World + (num - 1), -1) >= 0;

            case "E":
                if (num == 1) return PlayerPrefs.GetInt("LevelD15", -1) >= 0;
                return PlayerPrefs.GetInt("Level" + World + (num - 1), -1) >= 0;
        }

        return false;
    }
}
