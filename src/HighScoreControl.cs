/*
 * Shows a scrollable 12-row ranking table with Unity's immediate-mode GUI, anchored to the right
 * edge of the screen. Initialize must run first: it finds the startManager, lays out the rects
 * from the screen height and fills rankingList with 99 generated entries. ShowHighscoreTable then
 * turns the table on, picks a random playerRank and scrolls the view near it. Each frame, Update
 * handles drag scrolling and closing, and OnGUI draws the rows starting at rankIndex.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;


public class HighScoreControl : MonoBehaviour {

    // UI
    startManager startControl;
    public GUISkin guiSkinAlvivel;
    public Texture2D texBlack, texWindow, tempTexSoon, texBtReload, texSelected;
    public Texture2D[] texBuild;
    public bool guiActive;
    bool waitMouseUp;

    bool mouseDown ;
    Vector2 initMousePos;
    /// <summary>
    /// Pixel unit that every position, size and font size is multiplied by; set in InitGUI to one
    /// eighth of the screen height.
    /// </summary>
    float boxSide;
    public float dragSpeed;
    /// <summary>
    /// Index of the first visible row, kept between 0 and Count-12 so that a full page of 12 rows
    /// fits.
    /// </summary>
    int rankIndex;
    Vector2 mousePos;
    Rect rectScrollWindow;
    Rect rectWindow;
    public Vector2 posHeader;
    Rect rectHeader;
    public Vector2 posReloadButton;
    Rect rectReloadButton;

    // GUI Variables
    public float xPosInfoRank,xPosInfoScore,xPosInfoName,
    xPosInfoBuild,
    xPosRank,xPosScore,xPosName,xPosBuild,
    yPosInfo,
    yPosStartLine,lineHeight,
    fontsizeHeader,fontsizeInfo,
    fontsizeRank,fontsizeScore,fontsizeName,
    iconSize;

    public Color colorHeader,colorInfo,colorSelected,
    colorRank,colorScore,colorName;

    [System.Serializable]
    public struct strRanking {
        public int score;
        public string name;
        public eSkillTreeType build;
    }
    public List<strRanking> rankingList;
    public int playerRank;

    public void Initialize(){
        // Link external scripts
        startControl=FindObjectOfType<startManager>();

        // Init GUI
        InitGUI();

        rankingList = new List<strRanking>();
        for ( int i = 0 ; i < 99 ; i++ ){
            strRanking entry = new strRanking();
            entry.name = string.Format("PlayerName{0:00}", (i+1));
            // Scores fall as i rises and never swap order, even with the ±0.5% jitter: the lowest
            // value for i is (100-i)*995*12 and the highest for i+1 is (99-i)*1005*12, which
            // differ by (5+10i)*12. At i=0 that is 1,194,000 against 1,193,940.
            entry.score = (int)((100-i)*UnityEngine.Random.Range(995f,1005f)*12);
            // The int overload of Random.Range excludes its maximum, so this yields an index from
            // 0 to count-1. OnGUI later uses that index into texBuild, so texBuild needs one
            // texture per index.
            entry.build = (eSkillTreeType)UnityEngine.Random.Range(0,Enum.GetNames(typeof(eSkillTreeType)).Length);
            rankingList.Add(entry);

        }
    }

    public void ShowHighscoreTable(){
        guiActive = true;
        playerRank=UnityEngine.Random.Range(0,rankingList.Count);
        // Puts the player on the fourth visible row where possible. For example, playerRank 50
        // gives rankIndex 47, playerRank 1 gives 0, and playerRank 97 gives 94, which the next
        // step clamps to 87.
        rankIndex = Mathf.Max(0,playerRank-3);
        if ( rankIndex > rankingList.Count-12)
            rankIndex = rankingList.Count-12;
        
    }

    void Update(){
        if (guiActive){
            // GUI SCROLLING
            if ( waitMouseUp ){
                if ( Input.GetMouseButtonUp(0) ){
                    waitMouseUp = false;
                }
                return;
            }
            if ( mouseDown ){
                // Each time the pointer moves further than boxSide*dragSpeed from the anchor, the
                // view moves one row. Dragging upward makes GUI y smaller and shows later entries.
                // Resetting the anchor afterwards lets a long drag step several rows.
                if ( mouseDown && Vector2.Distance(initMousePos,mousePosGUI()) > boxSide*dragSpeed){
                    if ( initMousePos.y > mousePosGUI().y ){
                        rankIndex++;
                    }else{
                        rankIndex--;
                    }


                    if ( rankIndex < 0 )
                        rankIndex = 0;
                    else if ( rankIndex > rankingList.Count-12 )
                        rankIndex = rankingList.Count-12;

                    initMousePos = mousePosGUI();
                }
                if ( Input.GetMouseButtonUp(0) ){
                    mouseDown = false;
                }
            }else if ( Input.GetMouseButtonDown(0) ){
                mousePos = mousePosGUI();
                initMousePos = mousePos;
                // A press inside the scroll area starts a drag, and a press outside the whole
                // window closes the table and hands input back to startControl. Presses elsewhere
                // inside the window do nothing.
                if (rectScrollWindow.Contains(mousePos)){
                    mouseDown = true;
                }else if ( !rectWindow.Contains(mousePos)){
                    guiActive = false;
                    startControl.guiButtonsActive = true;
                }

            }
        }

    }

    public Vector2 mousePosGUI(){
        // Input.mousePosition has its origin at the bottom left, while GUI rects measure from the
        // top left, so y is flipped.
        return new Vector2(Input.mousePosition.x,Screen.height-Input.mousePosition.y);
    }

    private void OnGUI(){
        if ( guiActive ){
            GUI.depth = 0;
            GUI.skin = guiSkinAlvivel;

            // MAIN WINDOW
            GUI.color =  new Color(1,1,1,0.8f);
            GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height),texBlack);
            GUI.color = Color.white;

            GUI.DrawTexture(rectWindow,texWindow);
            GUI.color = colorHeader;
            // Font sizes are written into the skin every frame so they track boxSide. For example,
            // 0.5 at boxSide 135 gives 67.
            GUI.skin.customStyles[1].fontSize = (int)(boxSide*fontsizeHeader);
            GUI.Label(rectHeader,"Arena Ranking","header_center");

            // Current Highscore Table
            GUI.color = colorInfo;
            GUI.skin.customStyles[4].fontSize = (int)(boxSide*fontsizeInfo);
            // X offsets are subtracted from Screen.width, so the columns stay anchored to the
            // right edge at any screen width.
            GUI.Label(new Rect(Screen.width-xPosInfoRank*boxSide,yPosInfo*boxSide,0,0),"rank","normal_center");
            GUI.Label(new Rect(Screen.width-xPosInfoScore*boxSide,yPosInfo*boxSide,0,0),"score","normal_center");
            GUI.Label(new Rect(Screen.width-xPosInfoName*boxSide,yPosInfo*boxSide,0,0),"name","normal_center");
            GUI.Label(new Rect(Screen.width-xPosInfoBuild*boxSide,yPosInfo*boxSide,0,0),"build","normal_center");



            var index = 0;
            // The do-while always draws the first row, then stops after 12 rows or at the end of
            // the list.
            do{
                float yPos = yPosStartLine*boxSide+lineHeight*index*boxSide;
                if ( index+rankIndex == playerRank ){
                    GUI.color = colorSelected;
                    GUI.DrawTexture(new Rect(Screen.width-7.9f*boxSide,yPos,7.8f*boxSide,iconSize*boxSide),texSelected);
                }

                GUI.color =  colorRank;
                GUI.skin.customStyles[8].fontSize = (int)(boxSide*fontsizeRank);
                GUI.Label(new Rect(Screen.width-xPosRank*boxSide,yPos,0,0),
                    string.Format("{0:0}",rankIndex+index+1),"bold_right");
                GUI.color =  colorScore;
                GUI.skin.customStyles[5].fontSize = (int)(boxSide*fontsizeScore);
                GUI.Label(new Rect(Screen.width-xPosScore*boxSide,yPos,0,0),
                    string.Format("{0:##,#}",rankingList[rankIndex+index].score),"normal_right");
                GUI.color =  colorName;
                GUI.skin.customStyles[6].fontSize = (int)(boxSide*fontsizeName);
                GUI.Label(new Rect(Screen.width-xPosName*boxSide,yPos,0,0),
                    rankingList[rankIndex+index].name,"bold_left");

                GUI.color = Color.white;
                GUI.DrawTexture(new Rect(Screen.width-xPosBuild*boxSide,yPos,iconSize*boxSide,iconSize*boxSide),
                    texBuild[(int)rankingList[rankIndex+index].build]);

                index++;
            }while(index<12 && rankIndex+index < rankingList.Count);

            GUI.color = Color.white;
            if ( GUI.Button(rectReloadButton,texBtReload)){
            }

            GUI.color = Color.white;
            // Drawn last, so it appears over everything else inside the window.
            GUI.DrawTexture(rectWindow,tempTexSoon);
        }
    }


    void InitGUI(){
        // Integer division happens before the float conversion, e.g. a height of 1001 gives 125.
        boxSide = Screen.height/8;

        rectWindow = new Rect(Screen.width-8*boxSide,0,8*boxSide,8*boxSide);
        rectHeader = new Rect(Screen.width-posHeader.x*boxSide, posHeader.y*boxSide ,0,0);
        
        // The scroll area is a 6x6 square inset by one boxSide from the top and right of the 8x8
        // window.
        rectScrollWindow = new Rect(Screen.width-7*boxSide,boxSide,6*boxSide,6*boxSide);
        rectReloadButton = new Rect(Screen.width-posReloadButton.x*boxSide, posReloadButton.y*boxSide,boxSide,boxSide);
    }
}
