/*
 * Shows the targeted enemy's health bar, damage-over-time icons, resistance icons, name and level.
 * Other code calls InitEnemyInfo with an enemy or null: that sets the enemy and materials, or
 * hides everything. Update then tracks life changes, and OnGUI draws the text labels. All of it is
 * skipped while every enemy sleeps, and Update and OnGUI also stop while the stone or scene GUI is
 * on.
 */
using UnityEngine;

public class GUI_target : MonoBehaviour {

	public Material [] matEnemyInfoBg;
	public Material [] matEnemyInfoLife;
	public Material [] matEnemyInfoFrame;
	public GameObject goEnemyInfoBg;
	public GameObject goEnemyInfoLife;
	public GameObject goEnemyInfoFrame;
	
	public GameObject [] goDoT;
	public GameObject [] goRes;
		public Material [] matResWeak;
		public Material [] matResSmall;
		public Material [] matResBig;

	public GUISkin guiSkinIblis;
	private Rect rectEnemyInfoName;
	private Rect rectEnemyInfoLvl;
	public Rect posEnemyInfoName;
	public Rect posEnemyInfoLvl;
	public float fontSizeName;
	public float fontSizeLvl;
	private Color colorName;
	private Color colorLvl;
	private float boxSide;
	
	/// <summary>
	/// lastEnemy and oldLife record what the bar last showed. Only Update sets them, and
	/// InitEnemyInfo compares against them to skip repeated calls.
	/// </summary>
	private Enemy_Control enemy;
	private Enemy_Control lastEnemy;
	private float oldLife;
	
	private Game_Control gameControl;
	public Player_Control playerControl;

    //------------------------------------------------------------------------

	private void Start()
	{
		InitGUI();
		
		gameControl = FindObjectOfType<Game_Control>();
		
		goEnemyInfoBg.SetActive(false);
		goEnemyInfoLife.SetActive(false);
		goEnemyInfoFrame.SetActive(false);
		foreach (GameObject go in goDoT)
		{
			go.SetActive(false);
		}
		foreach (GameObject go in goRes)
		{
			go.SetActive(false);
		}
		
		enemy = null;
		lastEnemy = null;
		colorName = Color.white;
		colorLvl = Color.white;
	}
	
    //------------------------------------------------------------------------

	void InitGUI()
	{
		// This uses integer division by 8: a height of 1082 gives 135.
		boxSide = Screen.height / 8;

		// posEnemyInfo values are in cell units and are centred horizontally. For example, a width
		// of 3 becomes 3*boxSide wide, starting 1.5*boxSide left of screen centre.
		rectEnemyInfoName = new Rect(Screen.width / 2 - posEnemyInfoName.width * boxSide/2, posEnemyInfoName.yMin * boxSide, posEnemyInfoName.width * boxSide, posEnemyInfoName.height * boxSide);			
		rectEnemyInfoLvl = new Rect(Screen.width / 2 - posEnemyInfoLvl.width * boxSide/2, posEnemyInfoLvl.yMin * boxSide, posEnemyInfoLvl.width * boxSide, posEnemyInfoLvl.height * boxSide);			
	}

	public void InitEnemyInfo(Enemy_Control newEnemy)
	{
		// Null or sleeping enemies hide every element and clear the tracking fields, so the next
		// real target is set up from scratch.
		if ((newEnemy == null)||(gameControl.allEnemiesSleep))
		{
			goEnemyInfoBg.SetActive(false);
			goEnemyInfoLife.SetActive(false);
			goEnemyInfoFrame.SetActive(false);
			foreach (GameObject go in goDoT)
			{
				go.SetActive(false);
			}
			foreach (GameObject go in goRes)
			{
				go.SetActive(false);
			}
			enemy = null;
			lastEnemy = null;
			return;
		}
		if ((newEnemy == lastEnemy)&&(newEnemy.life == oldLife))
			return;

		gameControl.InitTutorialHint(eTutorialHint.enemyInfo);

		goEnemyInfoBg.SetActive(true);
		goEnemyInfoLife.SetActive(true);
		goEnemyInfoFrame.SetActive(true);
		enemy = newEnemy;
		// Background, life and frame materials are picked by the enemy's quality index.
		goEnemyInfoBg.transform.GetComponent<Renderer>().material=matEnemyInfoBg[(int)enemy.quality];
		goEnemyInfoLife.transform.GetComponent<Renderer>().material=matEnemyInfoLife[(int)enemy.quality];
		goEnemyInfoFrame.transform.GetComponent<Renderer>().material=matEnemyInfoFrame[(int)enemy.quality];
		// All resistance slots are hidden first, so slots that UpdateRes does not fill stay
		// hidden.
		foreach (GameObject go in goDoT)
		{
			go.SetActive(false);
		}
		foreach (GameObject go in goRes)
		{
			go.SetActive(false);
		}
		UpdateDoT();
		UpdateRes();
	}
	
    //------------------------------------------------------------------------

	void Update () 
	{
		if (gameControl.allEnemiesSleep)
			return;
		if (gameControl.guiInfo[(int)eGuiMode.stone].on || gameControl.guiInfo[(int)eGuiMode.scene].on)
			return;
		
		if (enemy != null)
		{
			// Work runs only when the target or its life changed since the last frame.
			if ((enemy != lastEnemy)||(enemy.life != oldLife))
			{
				UpdateDoT();
				lastEnemy = enemy;
				oldLife = enemy.life;
				// The bar's x scale is the life fraction: 30 of 120 life gives 0.25.
				goEnemyInfoLife.transform.localScale = new Vector3(enemy.life/enemy.lifeMax, 1, 1);
			}
		}
	}
	
    //------------------------------------------------------------------------

	private void UpdateDoT()
	{
		// Icon slots 0, 1 and 2 show poison, freeze and burn.
		if (enemy.dotActive[(int)eSelf.poison])
		{
			goDoT[0].SetActive(true);
		} else 
		{
			goDoT[0].SetActive(false);
		}
	
		if (enemy.dotActive[(int)eSelf.freeze])
		{
			goDoT[1].SetActive(true);
		} else 
		{
			goDoT[1].SetActive(false);
		}
	
		if (enemy.dotActive[(int)eSelf.burn])
		{
			goDoT[2].SetActive(true);
		} else 
		{
			goDoT[2].SetActive(false);
		}
	}

    //------------------------------------------------------------------------

	private void UpdateRes()
	{
		// Each nonzero resistance takes the next free icon slot in order, so icons pack together
		// with no gaps.
		int useRes = 0;

		for (int i=0; i<enemy.resistance.Length; i++)
			if (enemy.resistance[i] != 0)
		{
			float tempRes = enemy.resistance[i];
			
			// The player's pierce for that element is added only when the resistance is below
			// 0.99.
			if (tempRes < 0.99f)
			{
				tempRes += playerControl.pierceEnemyRes[i];
			}

			Material m = matResWeak[i];
			
			goRes[useRes].SetActive(true);
			
			// A result of 0 or less shows the weak icon, between 0 and 0.99 the small icon, and
			// 0.99 or more the big one. For example, 0.5 plus 0.3 pierce gives 0.8, which is
			// small.
			if (tempRes > 0)
			{
				if (tempRes >= 0.99f)
				{
					m = matResBig[i];
				} else
				{
					m = matResSmall[i];
				}
			}
			goRes[useRes].GetComponent<Renderer>().material=m;
			
			useRes++;
			// This stops once every slot is filled, so it never indexes past goRes.
			if (useRes == goRes.Length)
				break;
		}
	}
	
    //------------------------------------------------------------------------

	void OnGUI()
	{
		// Labels are drawn only on Repaint events, once per frame.
		if (Event.current.type != EventType.Repaint)
			return;
		if (gameControl.allEnemiesSleep)
			return;
		if (gameControl.guiInfo[(int)eGuiMode.stone].on || gameControl.guiInfo[(int)eGuiMode.scene].on)
			return;

		if (enemy != null)
		{

			GUI.skin = guiSkinIblis;
			GUI.depth = 10;
			// Custom style 7's font size is rescaled before each label, so the name and level
			// sizes scale with screen height.
			GUI.skin.customStyles[7].fontSize = (int)(boxSide * fontSizeName);
			GUI.color = colorName;
			GUI.Label(rectEnemyInfoName, enemy.nameID, "bold_center");
				
			GUI.skin.customStyles[7].fontSize = (int)(boxSide * fontSizeLvl);
			GUI.color = colorLvl;
			GUI.Label(rectEnemyInfoLvl, enemy.lvl.ToString(), "bold_center");
		}
	}
}
