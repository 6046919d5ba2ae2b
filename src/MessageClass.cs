using UnityEngine;

[System.Serializable]
public class MessageClass
{
	public string			text;				// message to be displayed
	public string			header;				// message header
	public bool				showGUI;			// display message
	public bool				requestActive;		// request to display a message
	public bool				arenaRequestActive;

	// timer
	public float			startTime;			// time request timestamp is made
	/// <summary>
	/// Seconds since startTime, set from Time.time on each repaint while the message shows.
	/// </summary>
	public float			deltaTime;			// pseudo timestamp checked with Time.unscaledDeltaTime

	/// <summary>
	/// When this is true, stayDuration only starts counting once the fade-in has finished. Example:
	/// a fade-in of 0.5 with a stay of 2 keeps the message up for 2.5 seconds before the fade-out.
	/// </summary>
	public bool				stayTimer;			// start timer when message fully faded in
	public float			stayDuration;		// duration a messages stays before fade out
	public float			fadeInDuration;		// fade in this amount of time in seconds
	public float			fadeOutDuration;	// fade out this amount of time in seconds

	// color
	public Color			alphaCol;
	public Color			colorText;
	public Color			colorInfo;
	public Color			colorHeader;

	// fontsize
	public float			fontSizeText;
	public float			fontSizeHeader;
	public float			fontSizeRank;

	// full reset on finish

	public eMessageState	state;				// message state current
	
	public eMessageType		type;				// type of next message request
	public eMessagePos		pos;				// desired message position
	
	public Texture2D		texMsgStandard;		// standard texture
	public Texture2D		texLvlUpBG;			// lvlup-header
	public Texture2D		texLvlUpText;		// lvlup-text
	public Texture2D		texLvlUpRank;		// lvlup-getDa-next-rank
	public Texture2D		texDead;
	public Texture2D		texBtContinue;
	public Texture2D		texBtCancel;
	public Texture2D		texBtReplay;
	public Texture2D		texBtRevive;

	public Rect				rectTexture;
	public Rect				rectText;
	public Rect				rectHeader;

	public Rect				rectButtonLeft;
	public Rect				rectButtonCenter;
	public Rect				rectButtonRight;
}
