/*
 * Makes a GUITexture act as a button that loads a named scene. A touch that begins on it, or a
 * mouse press, calls Click, which plays the sound and starts the timer. Update starts the async
 * load a quarter second later. OnGUI draws a growing, fading copy of the hover texture and, after
 * half a second, a loading overlay.
 */
using UnityEngine;

public class Button : MonoBehaviour
{
	private Texture textureBase;
	
	public Texture textureHover;
	public Texture loadingTexture;
	
	public AudioClip clickedSound;
	
	public string screenToLoad;
	
	private bool isClicked;
	private bool isLoading;
	
	private float elapsedTime;
	
	private float effectTime = 0.25f;
	private float loadingTime = 0.5f;
	private float effectSize = 1.0f;
	
	void Start()
	{
		// The starting texture is kept so OnMouseExit can restore it after a hover swap.
		textureBase = guiTexture.texture;
		
		if(audio == null)
		{
			gameObject.AddComponent<AudioSource>();
		}
		audio.mute = SoundManager.Instance.Mute;
	}
	
	void Update()
	{
		foreach(Touch touch in Input.touches)
        {
			if(touch.phase == TouchPhase.Began &&
				guiTexture.HitTest(touch.position))
			{
				Click();
			}
        }
		
		if(isClicked)
		{
			elapsedTime += Time.deltaTime;
			
			// isLoading makes the load start only once per click.
			if(!isLoading && elapsedTime >= effectTime)
			{
				isLoading = true;
				Application.LoadLevelAsync(screenToLoad);
			}
		}
	}
	
	void OnMouseEnter()
	{
		if(textureHover != null)
		{
			guiTexture.texture = textureHover;
		}
	}
	
	void OnMouseExit()
	{
		if(textureBase != null)
		{
			guiTexture.texture = textureBase;
		}
	}
	
	void OnMouseDown()
	{
		Click();
	}
	
	private void Click()
	{
		if(!isClicked &&
			!string.IsNullOrEmpty(screenToLoad) &&
			!Application.isLoadingLevel)
		{
			isClicked = true;
			
			if(audio != null && clickedSound != null)
			{
				audio.PlayOneShot(clickedSound);
			}
		}
	}
	
	void OnGUI()
	{
		GUI.depth = 1;
		
		//zoom in + transparency of the button hover
		if(isClicked)
		{
			// Alpha falls from 1 to 0 over effectTime while the copy grows. At 0.125 seconds it is
			// 1.5 times its size at half opacity.
			GUI.color = new Color(1.0f, 1.0f, 1.0f, Mathf.Clamp01(1.0f - (elapsedTime / effectTime)));
	
			// GUI coordinates run downward, so y is flipped from the viewport position, and half
			// the growth is subtracted on each axis to keep the copy centred.
			GUI.DrawTexture(new Rect(Screen.width * transform.position.x + guiTexture.pixelInset.x - guiTexture.pixelInset.width * effectSize * (elapsedTime / effectTime) / 2.0f, 
			Screen.height * (1.0f - transform.position.y) - guiTexture.pixelInset.y - guiTexture.pixelInset.height - guiTexture.pixelInset.height * effectSize * (elapsedTime / effectTime) / 2.0f, 
			guiTexture.pixelInset.width * (1.0f + effectSize * (elapsedTime / effectTime)), 
			guiTexture.pixelInset.height * (1.0f + effectSize * (elapsedTime / effectTime))), 
			textureHover);
			
			GUI.color = Color.white;
		}
		
		//display loading screen
		if(isLoading && elapsedTime >= loadingTime && loadingTexture != null)
		{
			Global.ShadowBackground(0.5f);
			Global.DrawTextureCentered(new Rect(-loadingTexture.width / 2.0f, -loadingTexture.height / 2.0f, loadingTexture.width, loadingTexture.height), loadingTexture);
		}
	}
}
