/*
 * Plays a slideshow of images picked by the current scene name and shows each for four seconds
 * with half-second shade ramps at its start and end. isDone turns true when the last image has run
 * its time or any key is pressed. Scenes with no listed sequence are done at once. The images keep
 * drawing after isDone turns true.
 */
using System.Collections.Generic;
using UnityEngine;

public class Transition : MonoBehaviour
{
	/// <summary>
	/// Turns true when the sequence ends, a key is pressed or the scene has no images; nothing here
	/// sets it back to false after Start.
	/// </summary>
	public bool isDone {
		get;
		private set;
	}

	/// <summary>
	/// Time spent on the current image, reset to zero each time the index advances.
	/// </summary>
	private float elapsedTime = 0;
	private List<Texture2D> images = new List<Texture2D>();
	private readonly float waitTime = 4;
	private readonly float transitionTime = .5f;
	/// <summary>
	/// Index of the image being drawn; Update keeps it at or below images.Count - 1.
	/// </summary>
	private int imageIndex = 0;

	private void Start()
	{
		isDone = false;

		// Only the five listed scene names get images: LevelA1 and LevelE1 get four each, the
		// others one.
		switch (Application.loadedLevelName) {
		case "LevelA1":
			images.Add((Texture2D)Resources.Load("Screen/Transition0", typeof(Texture2D)));
			images.Add((Texture2D)Resources.Load("Screen/Transition1", typeof(Texture2D)));
			images.Add((Texture2D)Resources.Load("Screen/Transition2", typeof(Texture2D)));
			images.Add((Texture2D)Resources.Load("Screen/Transition3", typeof(Texture2D)));
			break;
		case "LevelB1":
			images.Add((Texture2D)Resources.Load("Screen/Transition4", typeof(Texture2D)));
			break;
		case "LevelC1":
			images.Add((Texture2D)Resources.Load("Screen/Transition5", typeof(Texture2D)));
			break;
		case "LevelD1":
			images.Add((Texture2D)Resources.Load("Screen/Transition6", typeof(Texture2D)));
			break;
		case "LevelE1":
			images.Add((Texture2D)Resources.Load("Screen/Transition7", typeof(Texture2D)));
			images.Add((Texture2D)Resources.Load("Screen/Transition8", typeof(Texture2D)));
			images.Add((Texture2D)Resources.Load("Screen/Transition9", typeof(Texture2D)));
			images.Add((Texture2D)Resources.Load("Screen/Transition10", typeof(Texture2D)));
			break;
		// images stays empty here, so OnGUI draws nothing.
		default:
			isDone = true;
			break;
		}
	}

	void Update()
	{
		elapsedTime += Time.deltaTime;

		// With four images, the index advances at 4 s, 8 s and 12 s, and isDone is set at 16 s,
		// when the last image stays on screen.
		if (elapsedTime >= waitTime) {
			if (imageIndex < images.Count - 1) {
				imageIndex++;
				elapsedTime = 0;
			} else {
				isDone = true;
			}
		}

		// A key press ends the whole sequence, not just the current image.
		if (Input.anyKeyDown) {
			isDone = true;
		}
	}
	
	void OnGUI()
	{
		if (images.Count > 0) {
			// Centres the image at its pixel size times ScreenScale; a 400-pixel-wide image at
			// scale 1.5 is drawn 600 wide, starting 300 left of the screen centre.
			GUI.DrawTexture(new Rect(Screen.width / 2f - (images[imageIndex].width * Global.ScreenScale) / 2f,
			                         Screen.height / 2f - (images[imageIndex].height * Global.ScreenScale) / 2f,
			                         images[imageIndex].width * Global.ScreenScale,
			                         images[imageIndex].height * Global.ScreenScale), images[imageIndex]);
			// Shade falls from 1 to 0 over each image's first half second and rises from 0 at 3.5
			// s; at 3.75 s it is 0.5.
			if (elapsedTime <= transitionTime) {
				Global.ShadowBackground(1 - (elapsedTime / transitionTime));
			}
			if (elapsedTime >= (waitTime - transitionTime)) {
				Global.ShadowBackground((elapsedTime - (waitTime - transitionTime)) / transitionTime);
			}
		}
	}
}
