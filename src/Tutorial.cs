using UnityEngine;

[System.Serializable]
public class Tutorial
{
	/// <summary>
	/// Tutorial state moves through started, then active, then done. Once done is true the tutorial
	/// is not shown again.
	/// </summary>
	public bool		random;				// true - random order
	public bool		triggered;			// true - can be done wherein random order
	public bool 	started;			// true - tutorial is started
	public bool		active;				// true - tutorial starts at next button press (yes/no/ok)
	public bool		done;				// true - player has seen the tutorial in past, nothing to see here

	public Texture2D texture;			// image asset
	public Rect		posTexture;			// position 
	public string	text;				// tutorial text
	public Rect		posText;			// position
	/// <summary>
	/// Only 0, meaning left, is defined here. The text rectangle is placed left of, centered on, or
	/// right of the texture.
	/// </summary>
	public int		orientation;		// 0:left, textrect is left/center/right of texture
	public float	delay;

	/// <summary>
	/// The [HideInInspector] rectangles are computed at runtime from posTexture and posText times
	/// the scale factor, so editing them by hand has no lasting effect.
	/// </summary>
	[HideInInspector]
	public Rect		rectTexture;		// posTexture * GetScaleFactor()
	[HideInInspector]
	public Rect		rectText;			// posText * GetScaleFactor()
	[HideInInspector]
	public Rect		rectOK;				// make submit button when started
	[HideInInspector]
	public Rect		rectCancel;			// make eject button when started
	[HideInInspector]
	public Rect		rectTextBox;		// max size of text

	[HideInInspector]
	public float	timeStarted;		// unix time

}
