/*
 * Toggles the shared background-music mute when a touch begins on this GUI texture, and shows the
 * off texture while muted and the original one otherwise.
 */
using UnityEngine;

public class SoundButton : MonoBehaviour
{
	private Texture textureBase;
	public Texture textureHover;
	public Texture textureOff;
	public Texture textureOffHover;

	private void Start()
	{
		// Remembers the unmuted texture so ToggleMute can restore it after toggling back on.
		textureBase = guiTexture.texture;

		// The mute state lives on the SoundManager singleton, so a button in a new scene starts
		// with whatever state was last set.
		if ((textureOff != null) && SoundManager.Instance.Mute) {
			guiTexture.texture = textureOff;
		}
	}
	
	private void Update()
	{
		foreach (Touch touch in Input.touches) {
			// Each touch toggles only in the frame it begins; two touches beginning on the button
			// in one frame toggle twice and cancel out.
			if ((touch.phase == TouchPhase.Began) && guiTexture.HitTest(touch.position)) {
				ToggleMute();
			}
		}
	}

	private void ToggleMute()
	{
		SoundManager.Instance.Mute = !SoundManager.Instance.Mute;

		// Without an off texture the button keeps its current image while muted.
		if ((textureOff != null) && SoundManager.Instance.Mute) {
			guiTexture.texture = textureOff;
		} else if ((textureBase != null) && !SoundManager.Instance.Mute) {
			guiTexture.texture = textureBase;
		}
	}
}
