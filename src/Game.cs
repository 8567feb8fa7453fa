/*
 * Drives one level's lifecycle as a state machine shared by Update and OnGUI. The stages are a
 * transition, a five-second countdown while the object glides from 200 units back along z to its
 * start, timed play, then an end or pause screen. Update advances elapsedTime and the position for
 * the current state, and OnGUI reads the same state and elapsedTime to draw the countdown, results
 * and menu buttons. Other components change the state through Pause, EndGame and ChangeTime;
 * EndGame scores the run, saves bests in PlayerPrefs and unlocks achievements. Level names follow
 * "Level" + world letter + number, e.g. "LevelA15".
 */
using UnityEngine;

public class Game : MonoBehaviour {

    public AudioClip BackgroundClip;
    /// <summary>
    /// Play-time limit in seconds: once elapsedTime reaches it during Play, Guti's InstantDeath is
    /// called. It is also the default best time and the reference for achievement 13.
    /// </summary>
    public float LevelTime = 60.0f;
    /// <summary>
    /// Finish-time thresholds for drip scores 1 to 4. EndGame tests TimeDrip4 first, so TimeDrip4
    /// must be the smallest and TimeDrip1 the largest to get four distinct tiers; with all of them
    /// at 60, any win within 60 seconds scores 4.
    /// </summary>
    public float TimeDrip1 = 60.0f;
    public float TimeDrip2 = 60.0f;
    public float TimeDrip3 = 60.0f;
    public float TimeDrip4 = 60.0f;

    /// <summary>
    /// Read by both Update and OnGUI every frame; from outside, only Pause and EndGame change it.
    /// </summary>
    private GameState state;
    /// <summary>
    /// State to return to when Pause is called again; only Play or Start are ever stored here.
    /// </summary>
    private GameState previousState;
    /// <summary>
    /// Reused clock: it counts the countdown in Start, play time in Play and the outro in Win or
    /// GameOver, and is reset to 0 at each change between them.
    /// </summary>
    private float elapsedTime;
    public float ElapsedLevelTime { get { return elapsedTime; } }
    private Vector3 initialPosition;
    private float finalTime;
    private int finalScore;
    private bool ShowNewHighScore;
    /// <summary>
    /// Degrees to rotate the GUI. It is kept between frames, so face-up, face-down or unknown
    /// orientations keep the last value.
    /// </summary>
    private float orientation;

    private Texture2D Win;
    private Texture2D Lose;
    private Texture2D PauseBackground;
    private Texture2D NewHighScore;
    private Texture2D Score;

    private GUIStyle countStyle = new GUIStyle();
    private GUIStyle timeStyle = new GUIStyle();
    private GUIStyle levelStyle = new GUIStyle();

    /// <summary>
    /// Seconds over which the black overlay fades out at the start of the countdown.
    /// </summary>
    private float transitionTime = 0.75f;
    private float startingTime = 5.0f;
    private float endingTime = 3.0f;
    /// <summary>
    /// Distance behind the start position along z where the countdown glide begins; endOffset is
    /// how far the object moves away on ending.
    /// </summary>
    private float startOffset = 200;
    private float endOffset = 100;

    private GUIStyle ButtonLevel = new GUIStyle();
    private GUIStyle ButtonNext = new GUIStyle();
    private GUIStyle ButtonHome = new GUIStyle();
    private GUIStyle ButtonReplay = new GUIStyle();

    private GameObject gameObjectTransition;
    private Transition transition;

    void Start() {
        SoundManager.Instance.SetBackgroundClip(BackgroundClip);

        countStyle.font = (Font)Resources.Load("Font/GretoonHighlight100", typeof(Font));
        countStyle.normal.textColor = Color.blue;
        countStyle.alignment = TextAnchor.MiddleCenter;

        timeStyle.font = (Font)Resources.Load("Font/GretoonHighlight20", typeof(Font));
        timeStyle.normal.textColor = Color.blue;
        timeStyle.alignment = TextAnchor.MiddleLeft;

        levelStyle.font = (Font)Resources.Load("Font/GretoonHighlight30", typeof(Font));
        levelStyle.normal.textColor = Color.white;
        levelStyle.alignment = TextAnchor.MiddleCenter;

        // Captured before any movement, because every z glide is computed from it.
        initialPosition = transform.localPosition;

        Win = (Texture2D)Resources.Load("Screen/Win", typeof(Texture2D));
        Lose = (Texture2D)Resources.Load("Screen/Lose", typeof(Texture2D));
        PauseBackground = (Texture2D)Resources.Load("Screen/Pause", typeof(Texture2D));
        NewHighScore = (Texture2D)Resources.Load("Menu/NewHighScore", typeof(Texture2D));

        ButtonLevel.normal.background = (Texture2D)Resources.Load("Menu/ButtonLevel", typeof(Texture2D));
        ButtonLevel.hover.background = (Texture2D)Resources.Load("Menu/ButtonLevelBis", typeof(Texture2D));

        ButtonNext.normal.background = (Texture2D)Resources.Load("Menu/ButtonNext", typeof(Texture2D));
        ButtonNext.hover.background = (Texture2D)Resources.Load("Menu/ButtonNextBis", typeof(Texture2D));

        ButtonHome.normal.background = (Texture2D)Resources.Load("Menu/ButtonHome", typeof(Texture2D));
        ButtonHome.hover.background = (Texture2D)Resources.Load("Menu/ButtonHomeBis", typeof(Texture2D));

        ButtonReplay.normal.background = (Texture2D)Resources.Load("Menu/ButtonReplay", typeof(Texture2D));
        ButtonReplay.hover.background = (Texture2D)Resources.Load("Menu/ButtonReplayBis", typeof(Texture2D));

        // The transition object is created here and destroyed in Update once it reports done.
        gameObjectTransition = new GameObject("Transition");
        transition = gameObjectTransition.AddComponent<Transition>();
    }

    void Update() {
        switch (state) {
            case GameState.Transition:
                if (transition.isDone) {
                    state = GameState.Start;
                    Destroy(gameObjectTransition);
                }
                break;
            case GameState.Start:
                elapsedTime += Time.deltaTime;
                // SmoothStep eases z from initialPosition.z + 200 to initialPosition.z. At elapsed
                // 2.5 of 5 the ratio is 0.5 and z sits halfway; ratios above 1 clamp to the start
                // position.
                transform.localPosition = new Vector3(initialPosition.x, initialPosition.y,
                    Mathf.SmoothStep(initialPosition.z + startOffset, initialPosition.z, elapsedTime / startingTime));
                if (elapsedTime >= startingTime) {
                    // Reset so the play time counted in Play starts from zero and the countdown is
                    // not scored.
                    elapsedTime = 0;
                    state = GameState.Play;
                }
                break;
            case GameState.Play:
                elapsedTime += Time.deltaTime;
                // This stays true on every following frame, so InstantDeath is called each frame
                // until another state is set.
                if (elapsedTime >= LevelTime) {
                    ((Guti)FindObjectOfType(typeof(Guti))).InstantDeath();
                }
                break;
            case GameState.GameOver:
            case GameState.Win:
                // EndGame zeroed elapsedTime, so both the outro glide and the three-second delay
                // before results count from the end of play.
                elapsedTime += Time.deltaTime;
                transform.localPosition = new Vector3(initialPosition.x, initialPosition.y,
                    Mathf.SmoothStep(initialPosition.z, initialPosition.z + endOffset, elapsedTime / endingTime));

                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    // Index 5 of a level name is its world letter: "LevelB7" gives 'B' and loads
                    // "SelectLevelB".
                    Application.LoadLevel("SelectLevel" + Application.loadedLevelName[5]);
                }
                break;
            case GameState.Pause:
                // Nothing advances here, so elapsedTime and the position freeze while paused.
                break;
        }
    }

    /// <summary>
    /// Redraws from scratch each frame from the state and elapsedTime that Update maintains.
    /// </summary>
    void OnGUI() {
        // Maps the device orientation to a GUI rotation around the screen center so menus stay
        // upright.
        switch (Input.deviceOrientation) {
            case DeviceOrientation.LandscapeLeft:
                orientation = 0;
                break;
            case DeviceOrientation.LandscapeRight:
                orientation = 180;
                break;
            case DeviceOrientation.Portrait:
                orientation = -90;
                break;
            case DeviceOrientation.PortraitUpsideDown:
                orientation = 90;
                break;
        }

        switch (state) {
            case GameState.Start:
                // Fades a full black overlay out over the first 0.75 seconds: at elapsed 0.3 the
                // alpha is 1 − 0.3/0.75 = 0.6. It is drawn before the rotate and scale so it
                // covers the whole screen.
                if (elapsedTime <= transitionTime) {
                    Global.ShadowBackground(1.0f - elapsedTime / transitionTime);
                }
                GUIUtility.RotateAroundPivot(orientation, new Vector2(Screen.width / 2.0f, Screen.height / 2.0f));
                Global.Scale();

                // Turns elapsed seconds into a countdown number: elapsed 2.3 gives (int)(5 − 2.3 +
                // 1) = 3, and elapsed 4.9 gives 1. Only 3, 2 and 1 are drawn, starting just past 2
                // seconds.
                int count = (int)(startingTime - elapsedTime + 1);
                if (count <= 3) {
                    // Alpha restarts at 1 each whole second and then falls, e.g. 0.7 at elapsed
                    // 2.3, so each digit fades out.
                    countStyle.normal.textColor = new Color(0.0f, 0.0f, 1.0f, Mathf.Clamp01(1.0f - elapsedTime % 1.0f));
                    GUI.Label(new Rect(0, 0, Screen.width, Screen.height), count.ToString(), countStyle);
                }
                break;
            case GameState.Play:
                break;
            case GameState.GameOver:
                // Results wait until the three-second outro glide has finished.
                if (elapsedTime >= endingTime) {
                    Global.ShadowBackground();
                    GUIUtility.RotateAroundPivot(orientation, new Vector2(Screen.width / 2.0f, Screen.height / 2.0f));
                    Global.Scale();

                    Global.DrawTextureCentered(new Rect(-Lose.width / 2.0f, -Lose.height / 2.0f, Lose.width, Lose.height), Lose);
                    // Builds the level label from the scene name: "LevelA15" becomes "A-15".
                    Global.LabelCentered(new Rect(70, 60, 80, 40),
                        Application.loadedLevelName[5] + "-" + Application.loadedLevelName.Substring(6), levelStyle);

                    if (Global.ButtonCentered(new Rect(-140, 110, 80, 80), string.Empty, ButtonLevel)) {
                        Application.LoadLevel("SelectLevel" + Application.loadedLevelName[5]);
                    }

                    if (Global.ButtonCentered(new Rect(-40, 110, 80, 80), string.Empty, ButtonReplay)) {
                        Application.LoadLevel(Application.loadedLevel);
                    }

                    if (Global.ButtonCentered(new Rect(60, 110, 80, 80), string.Empty, ButtonHome)) {
                        Application.LoadLevel("Menu");
                    }
                }
                break;
            case GameState.Win:
                if (elapsedTime >= endingTime) {
                    Global.ShadowBackground();
                    GUIUtility.RotateAroundPivot(orientation, new Vector2(Screen.width / 2.0f, Screen.height / 2.0f));
                    Global.Scale();

                    Global.DrawTextureCentered(new Rect(-Win.width / 2.0f, -Win.height / 2.0f, Win.width, Win.height), Win);
                    Global.LabelCentered(new Rect(70, 60, 80, 40),
                        Application.loadedLevelName[5] + "-" + Application.loadedLevelName.Substring(6), levelStyle);
                    // Shows seconds and milliseconds: a finalTime of 42.0375 gives "42:037".
                    Global.LabelCentered(new Rect(40, -45, 100, 20), Mathf.FloorToInt(finalTime) + ":"
                        + Mathf.FloorToInt((finalTime % 1.0f) * 1000).ToString("000"), timeStyle);
                    // Score is the drip texture that EndGame loaded for this win.
                    Global.DrawTextureCentered(new Rect(40, 15, Score.width, Score.height), Score);

                    if (ShowNewHighScore) {
                        Global.DrawTextureCentered(new Rect(-NewHighScore.width / 2.0f + 120, -NewHighScore.height / 2.0f - 70,
                            NewHighScore.width, NewHighScore.height), NewHighScore);
                    }

                    if (Global.ButtonCentered(new Rect(-140, 110, 80, 80), string.Empty, ButtonLevel)) {
                        Application.LoadLevel("SelectLevel" + Application.loadedLevelName[5]);
                    }

                    if (Global.ButtonCentered(new Rect(-40, 110, 80, 80), string.Empty, ButtonReplay)) {
                        Application.LoadLevel(Application.loadedLevel);
                    }

                    if (Global.ButtonCentered(new Rect(60, 110, 80, 80), string.Empty, ButtonNext)) {
                        // Loads the next scene in build order.
                        Application.LoadLevel(Application.loadedLevel + 1);
                    }
                }
                break;
            case GameState.Pause:
                Global.ShadowBackground();
                GUIUtility.RotateAroundPivot(orientation, new Vector2(Screen.width / 2.0f, Screen.height / 2.0f));
                Global.Scale();

                Global.DrawTextureCentered(new Rect(-PauseBackground.width / 2.0f, -PauseBackground.height / 2.0f,
                    PauseBackground.width, PauseBackground.height), PauseBackground);
                Global.LabelCentered(new Rect(60, 55, 80, 40),
                    Application.loadedLevelName[5] + "-" + Application.loadedLevelName.Substring(6), levelStyle);

                if (Global.ButtonCentered(new Rect(-140, 110, 80, 80), string.Empty, ButtonLevel)) {
                    Application.LoadLevel("SelectLevel" + Application.loadedLevelName[5]);
                }

                if (Global.ButtonCentered(new Rect(-40, 110, 80, 80), string.Empty, ButtonReplay)) {
                    // The background sound was paused on entering Pause, so it is resumed before
                    // reloading.
                    SoundManager.Instance.PlayBackgroundSound();
                    Application.LoadLevel(Application.loadedLevel);
                }

                if (Global.ButtonCentered(new Rect(60, 110, 80, 80), string.Empty, ButtonHome)) {
                    Application.LoadLevel("Menu");
                }
                break;
        }
    }

    public bool IsPlaying() {
        return state == GameState.Play;
    }

    /// <summary>
    /// Acts as a toggle. From Play or Start it pauses the sound and remembers the state; from Pause
    /// it restores that state. In Transition, Win or GameOver it does nothing.
    /// </summary>
    public void Pause() {
        if (state == GameState.Play || state == GameState.Start) {
            SoundManager.Instance.PauseBackgroundSound();
            previousState = state;
            state = GameState.Pause;
        } else if (state == GameState.Pause) {
            SoundManager.Instance.PlayBackgroundSound();
            state = previousState;
        }
    }

    /// <summary>
    /// Records the final time and switches to Win or GameOver. A loss only records the time; a win
    /// also scores the run, saves bests and unlocks achievements.
    /// </summary>
    public void EndGame(bool win) {
        // In Play this is the play time, including any ChangeTime adjustments; the reset that
        // follows starts the outro clock.
        finalTime = elapsedTime;
        elapsedTime = 0;

        state = win ? GameState.Win : GameState.GameOver;

        if (win) {
            // Example: with TimeDrip4 20, TimeDrip3 30, TimeDrip2 45 and TimeDrip1 60, a finish in
            // 25 seconds fails the first test and scores 3, and a finish over 60 scores 0.
            if (finalTime <= TimeDrip4) {
                finalScore = 4;
            } else if (finalTime <= TimeDrip3) {
                finalScore = 3;
            } else if (finalTime <= TimeDrip2) {
                finalScore = 2;
            } else if (finalTime <= TimeDrip1) {
                finalScore = 1;
            } else {
                finalScore = 0;
            }
            // Loads one of "Menu/Drip0" to "Menu/Drip4" for the win screen.
            Score = (Texture2D)Resources.Load("Menu/Drip" + finalScore, typeof(Texture2D));

            // A missing entry reads as −1, so even a first win scoring 0 is saved. The total is
            // recomputed only when a level's best score rises.
            if (finalScore > PlayerPrefs.GetInt(Application.loadedLevelName, -1)) {
                PlayerPrefs.SetInt(Application.loadedLevelName, finalScore);
                CalculateTotalScore();
            }

            // With no saved time the default is LevelTime, so a first win under the limit counts
            // as a new best and shows the badge.
            if (finalTime < PlayerPrefs.GetFloat(Application.loadedLevelName + "Time", LevelTime)) {
                PlayerPrefs.SetFloat(Application.loadedLevelName + "Time", finalTime);
                ShowNewHighScore = true;
            }

            switch (Application.loadedLevelName) {
                case "LevelA15": AchievementManager.Instance.UnlockAchievement(5); break;
                case "LevelB15": AchievementManager.Instance.UnlockAchievement(6); break;
                case "LevelC15": AchievementManager.Instance.UnlockAchievement(7); break;
                case "LevelD15": AchievementManager.Instance.UnlockAchievement(8); break;
                case "LevelE15": AchievementManager.Instance.UnlockAchievement(9); break;
            }

            // Unlocks achievement 13 when the finish is within half a second of the limit, e.g.
            // LevelTime 60 and finalTime 59.6.
            if (LevelTime - finalTime <= 0.5f)
            {
                AchievementManager.Instance.UnlockAchievement(13);
            }
        }
    }

    /// <summary>
    /// Sums the saved best scores of LevelA1 through LevelE15, which is 75 keys, with unset keys
    /// reading as 0. It stores the sum as "TotalScore" and unlocks the tiered achievements 0 to 4.
    /// </summary>
    void CalculateTotalScore() {
        string[] worlds = { "A", "B", "C", "D", "E" };
        int newTotalScore = 0;

        foreach (string world in worlds) {
            for (int i = 1; i <= 15; i++) {
                newTotalScore += PlayerPrefs.GetInt("Level" + world + i);
            }
        }

        PlayerPrefs.SetInt("TotalScore", newTotalScore);

        if (newTotalScore >= 10) {
            AchievementManager.Instance.UnlockAchievement(0);
        }
        if (newTotalScore >= 50) {
            AchievementManager.Instance.UnlockAchievement(1);
        }
        if (newTotalScore >= 100) {
            AchievementManager.Instance.UnlockAchievement(2);
        }
        if (newTotalScore >= 200) {
            AchievementManager.Instance.UnlockAchievement(3);
        }
        // EndGame saves at most 4 per level, so reaching 300 needs every one of the 75 levels at
        // 4.
        if (newTotalScore >= 300) {
            AchievementManager.Instance.UnlockAchievement(4);
        }
    }

    /// <summary>
    /// Shifts the play clock: a positive modifier brings the LevelTime limit closer and raises
    /// finalTime, and a negative one gives time back. It applies in whatever state is current.
    /// </summary>
    public void ChangeTime(float modifier) {
        elapsedTime += modifier;
    }
}
