/*
 * Stores one skin texture, taken from body_001's material at start and kept across scene loads.
 */
using UnityEngine;

public class SkinManager : MonoBehaviour 
{
	
	public Texture steveSkin;
	
	public GameObject steveBody;
	
	// Use this for initialization
	void Start () 
	{
		DontDestroyOnLoad(this);
		// Null if the main texture is not a Texture2D.
		steveSkin = GameObject.Find("body_001").renderer.material.mainTexture as Texture2D;
	}
	
	public Texture GetSkin()
	{
		return steveSkin;
	}
	
	public void SetSkin(Texture tex)
	{
		steveSkin = tex;
	}
	
}
