using UnityEngine;

/// <summary>
/// This has no [System.Serializable], so Unity's serializer won't store it when it is a field of
/// another serialized object.
/// </summary>
public class StashData
{
	public bool			alreadyPlayed;		// if the game has been played
	public string		lastGamePlayed;		// time of last started game
	public string		lastTimePlayed;		// amount of time played so far
	public int			difficultyLimit;	// deepest difficutly achieved so far
	public int			difficultyToPlay;	// current difficutly (SP/single only)
	public bool[]		pidPurchased;		// supporter packs purchased
	public int[]		spEarnedFromDungeons;
	public int[]		spEarnedFromAd1;
	public int[]		spEarnedFromAd2;
	public string[]		showAdLastTime;

    /// <summary>
    /// Each bag is its own array, so adding a bag means adding a field here and handling it
    /// wherever the bags are read.
    /// </summary>
    public ItemData[]   bag00;
    public ItemData[]   bag01;
    public ItemData[]   bag02;
}
