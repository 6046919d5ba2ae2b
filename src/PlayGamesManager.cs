/*
 * Loads a game's settings, stash and per-player save files from Google Play Games saved games, and
 * rewrites older binary save files into the current JSON format. Each load runs as a chain of
 * asynchronous callbacks: open the current file, read its bytes, then parse the JSON, falling back
 * to the matching older file when the open fails. All results and progress go into a startManager
 * found with FindObjectOfType on every call: settings and stash each set a completion flag on
 * every branch, and player files count cloudPlayerDataCount down once per file. Initialize must
 * activate the platform before any other call, because every cloud call casts Social.Active to
 * PlayGamesPlatform.
 */
using System;
using System.Collections.Generic;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Newtonsoft.Json;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;

public class PlayGamesManager : MonoBehaviour
{
    /// <summary>
    /// Set in Start, so it stays null until this component's Start has run.
    /// </summary>
    public static PlayGamesManager Instance { get; private set; }
    
    void Start()
    {
        // Instance is assigned before Initialize, so code reached from sign-in callbacks can
        // already use it.
        Instance = this;
        Initialize();
    }

    public void Initialize()
    {
        // May be null when no startManager is in the scene; in that case neither sign-in nor the
        // completion flags are touched.
        startManager startControl = FindObjectOfType<startManager>();
        
        // EnableSavedGames is needed for the SavedGame client that every read, write and delete
        // below goes through.
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
            .EnableSavedGames()
            .Build();
        PlayGamesPlatform.InitializeInstance(config);
        // Activate makes this platform Social.Active, which every later cast to PlayGamesPlatform
        // depends on.
        PlayGamesPlatform.Activate();
        
        // With auto sign-in off, both completion flags are set and the player count is zeroed, so
        // nothing is left pending as if a cloud load were running.
        if (startControl != null && startControl.gameSettings.autoSignIn == true)
        {
            this.SignIn();
        }
        else if (startControl != null)
        {
            startControl.loadDataSettingsCompleted = true;
            startControl.loadDataStashCompleted = true;
            startControl.loadDataMessage = "auto sign in off (GooglePlayGames)";
            Debug.Log("GPG.AutoSignIn disabled");
            startControl.cloudPlayerDataCount = 0;
        }
    }

    /// <summary>
    /// Signs out and clears the signed-in state on startManager; this method does not check for a
    /// null startManager.
    /// </summary>
    public void SignOut()
    {
        startManager startControl = FindObjectOfType<startManager>();
        PlayGamesPlatform.Instance.SignOut();
        startControl.gpgSignedIn = false;
        startControl.gpgLocalUserName = String.Empty;
    }

    /// <summary>
    /// The callback runs after authentication finishes, not inside this call; the message is set
    /// first so it shows during the wait.
    /// </summary>
    public void SignIn()
    {
        startManager startControl = FindObjectOfType<startManager>();
        startControl.loadDataMessage = "start signing in (GooglePlayGames)";

        Social.localUser.Authenticate((bool success) =>
        {
            Debug.Log("GooglePlayGames.Authenticate.User: " + success);

            if (success)
            {
                startControl.loadDataMessage = Social.localUser.userName + " signed in (GooglePlayGames)";
                startControl.gpgSignedIn = true;
                startControl.gpgLocalUserName = Social.localUser.userName;
                // The three loads start one after another without waiting; each one reports
                // through its own flag or counter, so they may finish in any order.
                OpenSettings();
                OpenStash();
                OpenAllPlayerData();
            }
            else
            {
                // The failure path leaves the same state as auto sign-in off: both flags done, no
                // player files expected.
                if (startControl != null)
                {
                    startControl.loadDataSettingsCompleted = true;
                    startControl.loadDataStashCompleted = true;
                    startControl.loadDataMessage = "failed to sign in (GooglePlayGames)";
                    Debug.Log("GPG.SignIn failed");
                    startControl.cloudPlayerDataCount = 0;
                }
            }
        });
    }
    
    /// <summary>
    /// Deletion takes two steps, opening the file and then deleting its metadata in the callback;
    /// when not authenticated it returns without logging.
    /// </summary>
    public static void DeleteCloudData(string fileName)
    {
        if (Social.localUser.authenticated)
        {
            Debug.Log("GPG.DeleteCloudFile: " + fileName);
            ((PlayGamesPlatform)Social.Active).SavedGame.OpenWithAutomaticConflictResolution(fileName, DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseMostRecentlySaved, OnCloudDataOpenedForDelete);
        }
    }
    
    /// <summary>
    /// Only Success deletes; every other status is only logged, so the file stays in place.
    /// </summary>
    static private void OnCloudDataOpenedForDelete(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        switch (status)
        {
            case SavedGameRequestStatus.Success:
                ((PlayGamesPlatform)Social.Active).SavedGame.Delete(game);
                Debug.Log("GPG.DeleteCloudFile: " + game.Filename+ " .. deleted");
                break;
            case SavedGameRequestStatus.TimeoutError:
            case SavedGameRequestStatus.InternalError:
            case SavedGameRequestStatus.AuthenticationError:
            case SavedGameRequestStatus.BadInputError:
            default:
                Debug.Log("GPG.DeleteCloudFile: " + status.ToString());
                break;
        }
    }
    
    /// <summary>
    /// replacedFileName, an old-format file that this one replaces, is deleted once the write has succeeded.
    /// </summary>
    public static void WriteCloudData(string fileName, object objectData, string replacedFileName = null)
    {
        // Write chain: open the file, then OnCloudDataOpenedForWrite serializes and commits, then
        // OnCloudDataWritten deletes replacedFileName. The lambda captures objectData and
        // replacedFileName so they reach callbacks whose signatures don't carry them.
        if (Social.localUser.authenticated)
        {
            Debug.Log("GPG.WriteCloudData("+objectData.GetType()+") .... initiated");
            ((PlayGamesPlatform)Social.Active).SavedGame.OpenWithAutomaticConflictResolution(fileName, DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseMostRecentlySaved, (status, game) => OnCloudDataOpenedForWrite(status, game, objectData, replacedFileName));
        }
        else
        {
            // When not connected, nothing is queued for later; the data is simply not written.
            Debug.Log("GPG.WriteCloudData failed ("+objectData.GetType()+").... not connected");
        }
    }
    
    /// <summary>
    /// Runs when the open finishes; only a successful open leads to a commit.
    /// </summary>
    static private void OnCloudDataOpenedForWrite(SavedGameRequestStatus status, ISavedGameMetadata game, object objectData, string replacedFileName)
    {
        Debug.Log("GPG.OnCloudDataOpenedForWrite("+objectData.GetType()+") .... "+status.ToString());
        switch (status)
        {
            case SavedGameRequestStatus.Success:
                // JSON as UTF-8 bytes is the same format that OnSettingsRead, OnStashRead and
                // OnPlayerDataRead decode.
                string cloudAsJson = JsonConvert.SerializeObject(objectData);
                byte[] dataToWrite = Encoding.UTF8.GetBytes(cloudAsJson);
                Debug.Log("GPG.settings serialized");
                SavedGameMetadataUpdate updateForMetadata;
                SavedGameMetadataUpdate.Builder builder;
                // The builder gets no fields set, so the commit carries no metadata changes along
                // with the new bytes.
                builder = new SavedGameMetadataUpdate.Builder();
                updateForMetadata = builder.Build ();
                ((PlayGamesPlatform)Social.Active).SavedGame.CommitUpdate(game, updateForMetadata, dataToWrite, (writtenStatus, writtenGame) => OnCloudDataWritten(writtenStatus, writtenGame, replacedFileName));
                break;
            case SavedGameRequestStatus.TimeoutError:
            case SavedGameRequestStatus.InternalError:
            case SavedGameRequestStatus.AuthenticationError:
            case SavedGameRequestStatus.BadInputError:
            // Any failed open ends the chain: nothing is written and replacedFileName is not
            // deleted.
            default:
                break;
        }
    }
    
    /// <summary>
    /// Runs when the commit finishes; game.Filename is the file that was just written.
    /// </summary>
    static private void OnCloudDataWritten(SavedGameRequestStatus status, ISavedGameMetadata game, string replacedFileName)
    {
        Debug.Log("GPG.OnCloudDataWritten"+game.Filename+" .... "+status.ToString());
        switch (status)
        {
            case SavedGameRequestStatus.Success:
                // The replaced file is deleted only after the new file was written, so a failed
                // write never removes the only copy.
                if (replacedFileName != null)
                    DeleteCloudData(replacedFileName);
                break;
            case SavedGameRequestStatus.TimeoutError:
            case SavedGameRequestStatus.InternalError:
            case SavedGameRequestStatus.AuthenticationError:
            case SavedGameRequestStatus.BadInputError:
            default:
                break;
        }
    }
    
    /// <summary>
    /// Settings chain: open the JSON file, on failure open oldSETTINGS, and on a binary read
    /// migrate it back to SETTINGS. Every end of this chain sets loadDataSettingsCompleted.
    /// </summary>
    public static void OpenSettings()
    {
        startManager startControl = FindObjectOfType<startManager>();
        
        if (Social.localUser.authenticated)
        {
            Debug.Log("GPG.OpenSettings .... initiated");
            ((PlayGamesPlatform)Social.Active).SavedGame.OpenWithAutomaticConflictResolution(FileNames.SETTINGS, DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseMostRecentlySaved, OnSettingsOpenedForRead);
        }
        else
        {
            Debug.Log("GPG.OpenSettings failed .... not connected");
            // When not connected there is no cloud read, so the flag is set here right away.
            if (startControl != null)
            {
                startControl.loadDataSettingsCompleted = true;
                Debug.Log("GPG: loadDataSettingsCompleted set to "+startControl.loadDataSettingsCompleted);
            }
        }
    }
    
    /// <summary>
    /// A failed open doesn't finish the load: it starts the old-file chain, which sets the
    /// completion flag instead.
    /// </summary>
    static private void OnSettingsOpenedForRead(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        Debug.Log("GPG.OnSettingsOpenedForRead .... "+status.ToString());
        switch (status)
        {
            case SavedGameRequestStatus.Success:
                ((PlayGamesPlatform)Social.Active).SavedGame.ReadBinaryData(game, (OnSettingsRead));
                break;
            case SavedGameRequestStatus.TimeoutError:
            case SavedGameRequestStatus.InternalError:
            case SavedGameRequestStatus.AuthenticationError:
            case SavedGameRequestStatus.BadInputError:
            default:
                Debug.Log("GPG.OpenOldSettings .... initiated");
                ((PlayGamesPlatform)Social.Active).SavedGame.OpenWithAutomaticConflictResolution(FileNames.oldSETTINGS, DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseMostRecentlySaved, OnOldSettingsOpenedForRead);
                break;
        }
    }
    
    /// <summary>
    /// The flag is set in every branch below, whether parsing worked, failed, or the read itself
    /// failed.
    /// </summary>
    static private void OnSettingsRead(SavedGameRequestStatus status, byte[] cloudData)
    {
        Debug.Log("GPG.OnSettingsRead .... "+status.ToString());
        startManager startControl = FindObjectOfType<startManager>();
        
        switch (status)
        {
            case SavedGameRequestStatus.Success:
                try
                {
                    String cloudDataAsUtf8 = Encoding.UTF8.GetString(cloudData);
                    // A JSON body such as "null" deserializes to null without throwing, so the
                    // explicit check sends that case to the catch block like any parse error.
                    GameSettings cloudSettings = JsonConvert.DeserializeObject<GameSettings>(cloudDataAsUtf8);
                    if(cloudSettings == null)
                        throw new NullReferenceException("cloudSettings == null ["+cloudDataAsUtf8.Substring(0,Math.Min(100,cloudDataAsUtf8.Length))+"]");
                    Debug.Log("GPG.deserialize Json cloudSettings .... success");
                    if (startControl != null)
                    {
                        // cloudSettings is stored before the flag is set, so anything that sees
                        // the flag also sees the settings.
                        startControl.cloudSettings = cloudSettings;
                        startControl.loadDataSettingsCompleted = true;
                        startControl.loadDataMessage = "load settings completed (GooglePlayGames)";
                        Debug.Log("GPG: loadDataSettingsCompleted set to "+startControl.loadDataSettingsCompleted);
                    }
                }
                catch (Exception e)
                {
                    Debug.Log("GPG.deserialize cloudSettings .... failed: "+e);
                    if (startControl != null)
                    {
                        // A parse failure still sets the flag, leaving cloudSettings as it was.
                        startControl.loadDataSettingsCompleted = true;
                        startControl.loadDataMessage = "load settings failed (GooglePlayGames)";
                        Debug.Log("GPG: loadDataSettingsCompleted set to "+startControl.loadDataSettingsCompleted);
                    }
                }
                break;
            case SavedGameRequestStatus.TimeoutError:
            case SavedGameRequestStatus.InternalError:
            case SavedGameRequestStatus.AuthenticationError:
            case SavedGameRequestStatus.BadInputError:
            default:
                // A failed read is treated as finished with no settings; no old-file fallback is
                // tried here.
                if (startControl != null)
                {
                    startControl.loadDataSettingsCompleted = true;
                    Debug.Log("GPG: loadDataSettingsCompleted set to "+startControl.loadDataSettingsCompleted);
                }
                break;
        }
    }
    
    /// <summary>
    /// Second stage of the fallback; if the old file can't be opened either, the load ends with the
    /// flag set and no settings.
    /// </summary>
    static private void OnOldSettingsOpenedForRead(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        Debug.Log("GPG.OnOldSettingsOpenedForRead .... "+status.ToString());
        switch (status)
        {
            case SavedGameRequestStatus.Success:
                ((PlayGamesPlatform)Social.Active).SavedGame.ReadBinaryData(game, (OnOldSettingsRead));
                break;
            case SavedGameRequestStatus.TimeoutError:
            case SavedGameRequestStatus.InternalError:
            case SavedGameRequestStatus.AuthenticationError:
            case SavedGameRequestStatus.BadInputError:
            default:
                startManager startControl = FindObjectOfType<startManager>();
                if (startControl != null)
                {
                    startControl.loadDataSettingsCompleted = true;
                    Debug.Log("GPG: loadDataSettingsCompleted set to " + startControl.loadDataSettingsCompleted);
                }
                break;
        }
    }
    
    /// <summary>
    /// Reads the older binary format through BinaryFormatter, with SaveDataBinder as its binder.
    /// </summary>
    static private void OnOldSettingsRead(SavedGameRequestStatus status, byte[] cloudData)
    {
        Debug.Log("GPG.OnSettingsRead .... "+status.ToString());
        startManager startControl = FindObjectOfType<startManager>();
        
        switch (status)
        {
            case SavedGameRequestStatus.Success:
                BinaryFormatter bf = new BinaryFormatter();
                bf.Binder = new SaveDataBinder();
                MemoryStream memoryStream = new MemoryStream(cloudData);
                
                try
                {
                    // The cast throws if the stored object isn't a GameSettings; the catch handles
                    // that the same way as corrupt data.
                    GameSettings cloudSettings = (GameSettings)bf.Deserialize(memoryStream);
                    Debug.Log("GPG.deserialize bf cloudSettings .... success");
                    if (startControl != null)
                    {
                        // Unlike the JSON path, no loadDataMessage is set here.
                        startControl.cloudSettings = cloudSettings;
                        startControl.loadDataSettingsCompleted = true;
                        Debug.Log("GPG: loadDataSettingsCompleted set to "+startControl.loadDataSettingsCompleted);
                    }
                    
                    // Migration: saves the settings as JSON under SETTINGS and deletes oldSETTINGS
                    // only once that write succeeds, so a later load takes the JSON path.
                    WriteCloudData(FileNames.SETTINGS, cloudSettings, FileNames.oldSETTINGS);
                }
                catch (Exception e)
                {
                    Debug.Log("GPG.deserialize cloudSettings .... failed: "+e);
                    if (startControl != null)
                    {
                        // A failed parse sets the flag but starts no migration, so the old file
                        // stays.
                        startControl.loadDataSettingsCompleted = true;
                        Debug.Log("GPG: loadDataSettingsCompleted set to "+startControl.loadDataSettingsCompleted);
                    }
                }
                break;
            case SavedGameRequestStatus.TimeoutError:
            case SavedGameRequestStatus.InternalError:
            case SavedGameRequestStatus.AuthenticationError:
            case SavedGameRequestStatus.BadInputError:
            default:
                if (startControl != null)
                {
                    startControl.loadDataSettingsCompleted = true;
                    Debug.Log("GPG: loadDataSettingsCompleted set to "+startControl.loadDataSettingsCompleted);
                }
                break;
        }
    }
    
    /// <summary>
    /// Stash chain, shaped like the settings chain: JSON file STASH, fallback oldSTASH, then
    /// migration. Every end sets loadDataStashCompleted.
    /// </summary>
    public static void OpenStash()
    {
        if (Social.localUser.authenticated)
        {
            Debug.Log("GPG.OpenStash .... initiated");
            ((PlayGamesPlatform)Social.Active).SavedGame.OpenWithAutomaticConflictResolution(FileNames.STASH, DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseMostRecentlySaved, OnStashOpenedForRead);
        }
        else
        {
            Debug.Log("GPG.OpenStash failed .... not connected");
            startManager startControl = FindObjectOfType<startManager>();
            if (startControl != null)
            {
                // Not connected means no read will follow, so the stash load is marked done here.
                startControl.loadDataStashCompleted = true;
                Debug.Log("GPG.loadDataStashCompleted set to " + startControl.loadDataStashCompleted);
            }
        }
    }
    
    /// <summary>
    /// A failed open passes control to the old-stash chain instead of finishing the load.
    /// </summary>
    static private void OnStashOpenedForRead(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        Debug.Log("GPG.OnStashOpenedForRead .... "+status.ToString());
        switch (status)
        {
            case SavedGameRequestStatus.Success:
                ((PlayGamesPlatform)Social.Active).SavedGame.ReadBinaryData(game, (OnStashRead));
                break;
            case SavedGameRequestStatus.TimeoutError:
            case SavedGameRequestStatus.InternalError:
            case SavedGameRequestStatus.AuthenticationError:
            case SavedGameRequestStatus.BadInputError:
            default:
                Debug.Log("GPG.OpenStash .... initiated");
                ((PlayGamesPlatform)Social.Active).SavedGame.OpenWithAutomaticConflictResolution(FileNames.oldSTASH, DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseMostRecentlySaved, OnOldStashOpenedForRead);
                break;
        }
    }
    
    /// <summary>
    /// Parses the JSON stash as StoryData; the flag is set in every branch.
    /// </summary>
    static private void OnStashRead(SavedGameRequestStatus status, byte[] cloudData)
    {
        Debug.Log("GPG.OnStashRead .... "+status.ToString());
        startManager startControl = FindObjectOfType<startManager>();
        switch (status)
        {
            case SavedGameRequestStatus.Success:
                // handle processing the byte array data
                try
                {
                    String cloudDataAsUtf8 = Encoding.UTF8.GetString(cloudData);
                    StoryData cloudStashData = JsonConvert.DeserializeObject<StoryData>(cloudDataAsUtf8);
                    // A null result, e.g. from the text "null", goes to the catch block like any
                    // parse error.
                    if(cloudStashData == null)
                        throw new NullReferenceException("cloudStashData == null ["+cloudDataAsUtf8.Substring(0,Math.Min(100,cloudDataAsUtf8.Length))+"]");
                    Debug.Log("GPG.deserialize Json stashData .... success");
                    if (startControl != null)
                    {
                        // The stash is stored before the flag is set.
                        startControl.cloudStashData = cloudStashData;
                        startControl.loadDataStashCompleted = true;
                        startControl.loadDataMessage = "load stash completed (GooglePlayGames)";
                        Debug.Log("GPG: loadDataStashCompleted set to " + startControl.loadDataStashCompleted);
                    }
                }
                catch (Exception e)
                {
                    Debug.Log("GPG.deserialize stashData failed.... "+e);
                    if (startControl != null)
                    {
                        startControl.loadDataStashCompleted = true;
                        startControl.loadDataMessage = "load stash failed (GooglePlayGames)";
                        Debug.Log("GPG.loadDataStashCompleted set to " + startControl.loadDataStashCompleted);
                    }
                }

                break;
            case SavedGameRequestStatus.TimeoutError:
            case SavedGameRequestStatus.InternalError:
            case SavedGameRequestStatus.AuthenticationError:
            case SavedGameRequestStatus.BadInputError:
            default:
                // A failed read finishes the load with no stash and no fallback.
                if (startControl != null)
                {
                    startControl.loadDataStashCompleted = true;
                    Debug.Log("GPG.loadDataStashCompleted set to " + startControl.loadDataStashCompleted);
                }

                break;
        }
    }
    
    /// <summary>
    /// If the old stash can't be opened, the load ends here with the flag set.
    /// </summary>
    static private void OnOldStashOpenedForRead(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        Debug.Log("GPG.OnStashOpenedForRead .... "+status.ToString());
        switch (status)
        {
            case SavedGameRequestStatus.Success:
                ((PlayGamesPlatform)Social.Active).SavedGame.ReadBinaryData(game, (OnOldStashRead));
                break;
            case SavedGameRequestStatus.TimeoutError:
            case SavedGameRequestStatus.InternalError:
            case SavedGameRequestStatus.AuthenticationError:
            case SavedGameRequestStatus.BadInputError:
            default:
                startManager startControl = FindObjectOfType<startManager>();
                if (startControl != null)
                {
                    startControl.loadDataStashCompleted = true;
                    Debug.Log("GPG.loadDataStashCompleted set to " + startControl.loadDataStashCompleted);
                }
                break;
        }
    }
    
    /// <summary>
    /// Binary stash reader, the StoryData counterpart of OnOldSettingsRead.
    /// </summary>
    static private void OnOldStashRead(SavedGameRequestStatus status, byte[] cloudData)
    {
        Debug.Log("GPG.OnStashRead .... "+status.ToString());
        startManager startControl = FindObjectOfType<startManager>();
        switch (status)
        {
            case SavedGameRequestStatus.Success:
                // handle processing the byte array data
                BinaryFormatter bf = new BinaryFormatter();
                bf.Binder = new SaveDataBinder();

                MemoryStream memoryStream = new MemoryStream(cloudData);
                try
                {
                    // A stored object of another type makes the cast throw, which the catch treats
                    // as a failed load.
                    StoryData cloudStashData = (StoryData)bf.Deserialize(memoryStream);
                    Debug.Log("GPG.deserialize bf stashData .... success");
                    if (startControl != null)
                    {
                        startControl.cloudStashData = cloudStashData;
                        startControl.loadDataStashCompleted = true;
                        Debug.Log("GPG: loadDataStashCompleted set to " + startControl.loadDataStashCompleted);
                    }

                    // Rewrites the stash as JSON under STASH and removes oldSTASH after a
                    // successful write.
                    WriteCloudData(FileNames.STASH, cloudStashData, FileNames.oldSTASH);
                }
                catch (Exception e)
                {
                    Debug.Log("GPG.deserialize stashData failed.... "+e);
                    if (startControl != null)
                    {
                        startControl.loadDataStashCompleted = true;
                        Debug.Log("GPG.loadDataStashCompleted set to " + startControl.loadDataStashCompleted);
                    }
                }

                break;
            case SavedGameRequestStatus.TimeoutError:
            case SavedGameRequestStatus.InternalError:
            case SavedGameRequestStatus.AuthenticationError:
            case SavedGameRequestStatus.BadInputError:
            default:
                if (startControl != null)
                {
                    startControl.loadDataStashCompleted = true;
                    Debug.Log("GPG.loadDataStashCompleted set to " + startControl.loadDataStashCompleted);
                }

                break;
        }
    }
    
    /// <summary>
    /// playerName is passed without an extension; ".hgp" is appended here, e.g. "hero" opens
    /// "hero.hgp".
    /// </summary>
    public static void OpenPlayerData(string playerName)
    {
        if (Social.localUser.authenticated)
        {
            playerName += ".hgp";
            Debug.Log("GPG.OpenPlayerData("+playerName+") .... initiated");
            ((PlayGamesPlatform)Social.Active).SavedGame.OpenWithAutomaticConflictResolution(playerName, DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseMostRecentlySaved, OnPlayerDataOpenedForRead);
        }
        else
        {
            Debug.Log("GPG.OpenPlayerData("+playerName+") failed .... not connected");
        }
    }
    
    /// <summary>
    /// Each call started by OpenAllPlayerData must end by decrementing cloudPlayerDataCount exactly
    /// once, on whichever branch this chain takes.
    /// </summary>
    static private void OnPlayerDataOpenedForRead(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        Debug.Log("GPG.OnPlayerDataOpenedForRead("+game.Filename+") .... "+status.ToString());
        switch (status)
        {
            case SavedGameRequestStatus.Success:
                ((PlayGamesPlatform)Social.Active).SavedGame.ReadBinaryData(game, (OnPlayerDataRead));
                break;
            case SavedGameRequestStatus.TimeoutError:
            case SavedGameRequestStatus.InternalError:
            case SavedGameRequestStatus.AuthenticationError:
            case SavedGameRequestStatus.BadInputError:
            default:
                // A failed open swaps the last four characters for ".agd", e.g. "hero.hgp" becomes
                // "hero.agd", and retries with the old file.
                String oldFileName = game.Filename.Substring(0,game.Filename.Length-4)+".agd";
                Debug.Log("GPG.OpenPlayerData("+oldFileName+") .... initiated");
                ((PlayGamesPlatform)Social.Active).SavedGame.OpenWithAutomaticConflictResolution(oldFileName, DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseMostRecentlySaved, OnOldPlayerDataOpenedForRead);
                break;
        }
    }
    
    /// <summary>
    /// Every branch decrements cloudPlayerDataCount once; only a successful parse also adds the
    /// player to cloudPlayerData.
    /// </summary>
    static private void OnPlayerDataRead(SavedGameRequestStatus status, byte[] cloudData)
    {
        Debug.Log("GPG.read playerdata .... "+status.ToString());
        startManager startControl = FindObjectOfType<startManager>();
        switch (status)
        {
            case SavedGameRequestStatus.Success:
                // handle processing the byte array data
                try
                {
                    String cloudDataAsUtf8 = Encoding.UTF8.GetString(cloudData);
                    ArcadeData cloudPlayerData = JsonConvert.DeserializeObject<ArcadeData>(cloudDataAsUtf8);
                    // A null result goes to the catch block, which still decrements the counter.
                    if(cloudPlayerData == null)
                        throw new NullReferenceException("cloudPlayerData == null ["+cloudDataAsUtf8.Substring(0,Math.Min(100,cloudDataAsUtf8.Length))+"]");
                    
                    Debug.Log("GPG.Deserialize("+cloudPlayerData.player_name+") .... success");
                    if (startControl != null)
                    {
                        // The player is added before the counter drops, so a count reaching zero
                        // means every parsed player is already in the list.
                        startControl.cloudPlayerData.Add(cloudPlayerData);
                        startControl.cloudPlayerDataCount--;
                        startControl.loadDataMessage = "load " + cloudPlayerData.player_name + " completed (GooglePlayGames)";
                        Debug.Log("GPG.decrease cloudPlayerDataCount to " + startControl.cloudPlayerDataCount);
                    }
                }
                catch (Exception e)
                {
                    if (startControl != null)
                    {
                        Debug.Log("GPG.Deserialize failed: " + e);
                        // A parse failure still counts the file as handled, so the count can reach
                        // zero.
                        startControl.cloudPlayerDataCount--;
                        startControl.loadDataMessage = "load playerdata failed (GooglePlayGames)";
                        Debug.Log("GPG.decrease cloudPlayerDataCount to " + startControl.cloudPlayerDataCount);
                    }
                }
                break;
            case SavedGameRequestStatus.TimeoutError:
            case SavedGameRequestStatus.InternalError:
            case SavedGameRequestStatus.AuthenticationError:
            case SavedGameRequestStatus.BadInputError:
            default:
                if (startControl != null)
                {
                    // A failed read decrements too; no old-file fallback is tried from here.
                    startControl.cloudPlayerDataCount--;
                    Debug.Log("GPG.decrease cloudPlayerDataCount to " + startControl.cloudPlayerDataCount);
                }

                break;
        }
    }
    
    /// <summary>
    /// Last stage of the player-file fallback; failing to open the old file counts the player as
    /// handled.
    /// </summary>
    static private void OnOldPlayerDataOpenedForRead(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        Debug.Log("GPG.OnPlayerDataOpenedForRead("+game.Filename+") .... "+status.ToString());
        switch (status)
        {
            case SavedGameRequestStatus.Success:
                ((PlayGamesPlatform)Social.Active).SavedGame.ReadBinaryData(game, (OnOldPlayerDataRead));
                break;
            case SavedGameRequestStatus.TimeoutError:
            case SavedGameRequestStatus.InternalError:
            case SavedGameRequestStatus.AuthenticationError:
            case SavedGameRequestStatus.BadInputError:
            default:
                startManager startControl = FindObjectOfType<startManager>();
                if (startControl != null)
                {
                    startControl.cloudPlayerDataCount--;
                    Debug.Log("GPG.decrease cloudPlayerDataCount to " + startControl.cloudPlayerDataCount);
                }

                break;
        }
    }
    
    /// <summary>
    /// Reads a binary player file and migrates it to JSON; each branch decrements the counter once.
    /// </summary>
    static private void OnOldPlayerDataRead(SavedGameRequestStatus status, byte[] cloudData)
    {
        Debug.Log("GPG.read playerdata .... "+status.ToString());
        startManager startControl = FindObjectOfType<startManager>();
        switch (status)
        {
            case SavedGameRequestStatus.Success:
                // handle processing the byte array data
                BinaryFormatter bf = new BinaryFormatter();
                bf.Binder = new SaveDataBinder();

                MemoryStream memoryStream = new MemoryStream(cloudData);
                // Starts as a new object so the catch block's log can read player_name even when
                // deserialization throws.
                ArcadeData cloudPlayerData = new ArcadeData();
                try
                {
                    cloudPlayerData = (ArcadeData)bf.Deserialize(memoryStream);
                    Debug.Log("GPG.Deserialize bf ("+cloudPlayerData.player_name+") .... success");
                    // A missing or short skillsEquip is replaced by five default entries, all
                    // (0,0); e.g. a length-3 array is dropped, while a length-6 array is kept
                    // unchanged.
                    if (cloudPlayerData.skillsEquip == null || cloudPlayerData.skillsEquip.Length < 5)
                    {
                        cloudPlayerData.skillsEquip = new Vector2Int[5];
                    }

                    // skillsEquipX and skillsEquipY get the same length as skillsEquip and hold
                    // each entry's x and y, e.g. entry (2,3) gives X[i]=2 and Y[i]=3.
                    cloudPlayerData.skillsEquipX = new int[cloudPlayerData.skillsEquip.Length];
                    cloudPlayerData.skillsEquipY = new int[cloudPlayerData.skillsEquip.Length];
                    for (int i = 0; i < cloudPlayerData.skillsEquip.Length; i++)
                    {
                        cloudPlayerData.skillsEquipX[i] = cloudPlayerData.skillsEquip[i].x;
                        cloudPlayerData.skillsEquipY[i] = cloudPlayerData.skillsEquip[i].y;
                    }

                    if (startControl != null)
                    {
                        // The player is listed before the count drops, as on the JSON path.
                        startControl.cloudPlayerData.Add(cloudPlayerData);
                        startControl.cloudPlayerDataCount--;
                        Debug.Log("GPG.decrease cloudPlayerDataCount to " + startControl.cloudPlayerDataCount);
                    }
                    
                    // Saves under the player name with ".hgp" and deletes the ".agd" file after
                    // the write succeeds, e.g. "hero.agd" becomes "hero.hgp".
                    WriteCloudData(cloudPlayerData.player_name+".hgp", cloudPlayerData, cloudPlayerData.player_name+".agd");
                }
                catch (Exception e)
                {
                    if (startControl != null)
                    {
                        Debug.Log("GPG.Deserialize bf ("+cloudPlayerData.player_name+")failed .... "+e);
                        // cloudPlayerData.player_name here is from the initial object if
                        // Deserialize threw, or from the parsed one if a later step failed.
                        startControl.cloudPlayerDataCount--;
                        Debug.Log("GPG.decrease cloudPlayerDataCount to " + startControl.cloudPlayerDataCount);
                    }
                }

                break;
            case SavedGameRequestStatus.TimeoutError:
            case SavedGameRequestStatus.InternalError:
            case SavedGameRequestStatus.AuthenticationError:
            case SavedGameRequestStatus.BadInputError:
            default:
                if (startControl != null)
                {
                    startControl.cloudPlayerDataCount--;
                    Debug.Log("GPG.decrease cloudPlayerDataCount to " + startControl.cloudPlayerDataCount);
                }

                break;
        }
    }
    
    /// <summary>
    /// Lists every saved game for the user; when not connected the expected player count is set to
    /// 0, so nothing is waited for.
    /// </summary>
    private void OpenAllPlayerData()
    {
        if (Social.localUser.authenticated)
        {
            Debug.Log("GPG.OpenAllPlayerData .... initiated");
            ((PlayGamesPlatform)Social.Active).SavedGame.FetchAllSavedGames(DataSource.ReadCacheOrNetwork, OnAllPlayerDataOpenedForRead);
        }
        else
        {
            Debug.Log("GPG.OpenAllPlayerData failed .... not connected");
            startManager startControl = FindObjectOfType<startManager>();
            if (startControl != null)
            {
                startControl.cloudPlayerDataCount = 0;
            }
        }
    }
    
    /// <summary>
    /// Collects one base name per player from files ending in ".hgp" or ".agd", starts one load per
    /// name, and then sets cloudPlayerDataCount to that number.
    /// </summary>
    private void OnAllPlayerDataOpenedForRead(SavedGameRequestStatus status, List<ISavedGameMetadata> files)
    {
        Debug.Log("GPG.OpenAllPlayerData .... "+status.ToString());
        startManager startControl = FindObjectOfType<startManager>();
        switch (status)
        {
            case SavedGameRequestStatus.Success:
                int playerDataCount = 0;


                // The log string ends with ", " whether or not files were found.
                String fileNames = "no files found, ";
                if (files.Count > 0)
                {
                    
                    fileNames = String.Empty;
                    List<string> playerNames = new List<string>();
                    foreach (var file in files)
                    {
                        fileNames += file.Filename + ", ";
                        // Files with any other ending, such as the settings and stash files if
                        // they end differently, are skipped.
                        if (file.Filename.EndsWith(".hgp") || file.Filename.EndsWith(".agd"))
                        {
                            // Dropping the four-character extension makes both formats map to one
                            // name: "hero.hgp" and "hero.agd" both give "hero", which is added
                            // once, so the player is loaded once.
                            String playerName = file.Filename.Substring(0,file.Filename.Length-4);
                            if(!playerNames.Contains(playerName))
                                playerNames.Add(playerName);
                        }
                    }

                    // Example: files hero.hgp, hero.agd and mage.agd give the names hero and mage,
                    // so playerDataCount is 2 and two loads start; each load tries the ".hgp" file
                    // first.
                    foreach (var playerName in playerNames)
                    {
                        playerDataCount++;
                        OpenPlayerData(playerName);
                    }
                }

                Debug.Log("GPG.Files: "+fileNames+"(playerDataCount: "+playerDataCount+")");
                if (startControl != null)
                {
                    // The count is assigned after the loads have been started, and each finished
                    // load then decrements it.
                    startControl.cloudPlayerDataCount = playerDataCount;
                }
                break;
            case SavedGameRequestStatus.TimeoutError:
            case SavedGameRequestStatus.InternalError:
            case SavedGameRequestStatus.AuthenticationError:
            case SavedGameRequestStatus.BadInputError:
            default:
                if (startControl != null)
                {
                    // A failed listing means no player loads were started, so zero are expected.
                    startControl.cloudPlayerDataCount = 0;
                }

                break;
        }
    }
}
