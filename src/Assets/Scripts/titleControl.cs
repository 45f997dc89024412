/*
 * Runs the screens around gameplay: the title, the stage select grid, the credits and four story
 * sequences, switching between them through the static State value. Start loads the saved highest
 * stage, the per-stage scores and the per-stage coin counts from PlayerPrefs. OnGUI draws the
 * screen for the current State in a 960x640 design space, and its buttons either change State or
 * set stageControl.Stage and load the "Stage" scene. Picking stage 1, 17 or 25 first moves to a
 * story state, whose coroutine animates five GUITexture layers and then loads that same scene. The
 * ending coroutine instead finishes on the credits and calls Start again to refresh the totals.
 * Update maps the Android back key onto the title, select and credits screens.
 */
using UnityEngine;
using System.Collections;
using System;

[System.Serializable]
public class titleControl : MonoBehaviour
{
	/// <summary>
	/// Design resolution. OnGUI scales every rect from this 960x640 space to the real screen, so
	/// all hard-coded positions below are in these units.
	/// </summary>
	private float baseW = 960f;
	private float baseH = 640f;

	/// <summary>
	/// Style for the foreground text and for every button drawn here, including the invisible
	/// corner button on the select screen.
	/// </summary>
	public GUIStyle labelStyle;
	/// <summary>
	/// Style for the shadow copy of each text label. That copy is drawn 2 units right and down
	/// before the main label, so the main text lands on top.
	/// </summary>
	public GUIStyle labelStyleS;
	/// <summary>
	/// Counts presses of the invisible corner button on the select screen. Only the exact values 32
	/// and 64 trigger anything.
	/// </summary>
	private int urawaza;
	
	/// <summary>
	/// Static, so the value survives Application.LoadLevel and any code can set it. The inline list
	/// maps values to screens, and OnGUI draws nothing for a value it has no case for.
	/// </summary>
	[System.NonSerialized]
	public static int State = 0;	//0:title 1:sentaku 2:opening 3:int1 4:int2 5:ending 99:credits
	
	/// <summary>
	/// Highest unlocked stage, clamped to 1..32 in Start. The select grid shows stages 1 through
	/// this number.
	/// </summary>
	private int highStage = 1;
	/// <summary>
	/// Sum of the 32 saved per-stage scores, shown as 8 digits on the select screen.
	/// </summary>
	private int totalScore = 0;
	/// <summary>
	/// Sum of highCoin. The select screen shows it against 96 (32 stages at 3 coins each), and the
	/// ending compares it with 96 to decide whether to play its extra page.
	/// </summary>
	private int totalCoin = 0;

	public Texture2D titleImage1;
	public Texture2D titleImage2;
	public Texture2D playButton;
	public Texture2D backButton;
	public Texture2D informationButton;
	/// <summary>
	/// Button rects on the select screen take their size from this texture, so changing the art
	/// changes the clickable area.
	/// </summary>
	public Texture2D stageButton;
	public Texture2D gamecenterButton;
	public Texture2D coinSIcon;
	
	public Texture2D openingImage1_1_1;
	public Texture2D openingImage1_1_2;
	public Texture2D openingImage1_2;
	public Texture2D openingImage1_3_1;
	public Texture2D openingImage1_3_2;
	public Texture2D openingImage2_1;
	public Texture2D openingImage2_2_1;
	public Texture2D openingImage2_2_2;
	public Texture2D openingImage2_3;

	public Texture2D intermission1Image;
	public Texture2D intermission2Image;
	
	/// <summary>
	/// Ending panels. The endingImage3 set is shown only when totalCoin is at least 96.
	/// </summary>
	public Texture2D endingImage1_1_1;
	public Texture2D endingImage1_1_2;
	public Texture2D endingImage1_2;
	public Texture2D endingImage1_3;
	public Texture2D endingImage2_1;
	public Texture2D endingImage2_2;
	public Texture2D endingImage2_3;	
	public Texture2D endingImage3_1;
	public Texture2D endingImage3_2;
	public Texture2D endingImage3_3;

	/// <summary>
	/// Five full-screen layers reused by all four story coroutines. Each coroutine first resizes
	/// them to the screen and clears their textures, then fills and moves them in turn.
	/// </summary>
	public GUITexture storyTexture1;
	public GUITexture storyTexture2;
	public GUITexture storyTexture3;
	public GUITexture storyTexture4;
	public GUITexture storyTexture5;
	/// <summary>
	/// Each flag is set as its story coroutine starts, so the repeated OnGUI calls for the same
	/// state do not start it again.
	/// </summary>
	private bool storyFlag1 = false;
	private bool storyFlag2 = false;
	private bool storyFlag3 = false;
	private bool storyFlag4 = false;	
	
	/// <summary>
	/// bgmOpening loops during the opening and bgmEnding plays once. seButton and seBack are
	/// one-shot effects for forward and back actions.
	/// </summary>
	public AudioClip bgmOpening;
	public AudioClip bgmEnding;
	public AudioClip seButton;
	public AudioClip seBack;	
	
	/// <summary>
	/// Coins collected per stage, with index 0 for stage 1. Start fills it from PlayerPrefs, and
	/// the select screen draws one icon per coin under each stage button.
	/// </summary>
	[System.NonSerialized]
	public static int[] highCoin = new int[32];

	void Awake()
	{
	}

	/// <summary>
	/// Reads saved progress. PlayerPrefs.GetInt returns 0 for a missing key, so a fresh install
	/// gives highStage 0, which the clamp raises to 1, and all scores and coins are zero.
	/// </summary>
	void Start ()
	{
		this.highStage = PlayerPrefs.GetInt("highStage");
		if(this.highStage<=0){
			this.highStage = 1;
		} else if (this.highStage>=33) {
			this.highStage = 32;
		}
		
		// Reset before summing, so calling Start again from the ending does not add to the old
		// totals.
		this.totalScore = 0;
		// Score keys are numbered from 1 (highScore1..highScore32). The loop uses highCoin.Length
		// as the stage count.
		for(int i=0;i<highCoin.Length;i++){
			this.totalScore += PlayerPrefs.GetInt("highScore"+(i+1));
		}
		
		this.totalCoin = 0;
		for(int i=0;i<highCoin.Length;i++){
			// Fills the shared static array and sums in one pass. With 3, 2 and 0 coins on the
			// first three stages and none elsewhere, totalCoin is 5.
			highCoin[i] = PlayerPrefs.GetInt("highCoin"+(i+1));
			this.totalCoin += highCoin[i];
		}
	}

	/// <summary>
	/// Handles the Android back button, which Unity reports as KeyCode.Escape. Story states 2 to 5
	/// are not listed, so back is ignored while a sequence plays.
	/// </summary>
	void Update ()
	{
		if (State==0){
			if (Application.platform == RuntimePlatform.Android) {
				if (Input.GetKeyDown(KeyCode.Escape)) {
					this.audio.PlayOneShot(this.seBack);
					// On the title screen, back exits the application.
					Application.Quit();
				}
			}
		}else if (State==1||State==99){
			if (Application.platform == RuntimePlatform.Android) {
				if (Input.GetKeyDown(KeyCode.Escape)) {
					this.audio.PlayOneShot(this.seBack);
					// On the select and credits screens, back returns to the title, matching their
					// on-screen back buttons.
					State = 0;
				}
			}
		}
	}

	/// <summary>
	/// Unity calls this several times per frame, once per GUI event, so every button check and
	/// drawing call runs for each event. A State change made in one call is drawn from the next
	/// call on.
	/// </summary>
	void OnGUI ()
	{
		// Scales the 960x640 layout to the screen on each axis separately, so the layout stretches
		// to any aspect ratio. On 1920x1080 the factors are 2 and 1.6875.
		GUI.matrix = Matrix4x4.TRS (Vector3.zero, Quaternion.identity, new Vector3 (Screen.width / baseW, Screen.height / baseH, 1));	
		
		switch (State)
		{
			// Title screen. The play button leads to stage select and the top-right information
			// button leads to the credits.
			case 0:
			{		
				// TITLE
				GUI.DrawTexture(new Rect(0f, 0f, baseW, baseH), this.titleImage1);
				if (GUI.Button (new Rect (520, 480, this.playButton.width, this.playButton.height),this.playButton,this.labelStyle)){
					this.audio.PlayOneShot(this.seButton);
					State = 1;
				}
				if (GUI.Button (new Rect (870, 10, this.informationButton.width, this.informationButton.height),this.informationButton,this.labelStyle)){
					this.audio.PlayOneShot(this.seButton);
					State = 99;
				}
				// Shadow label first at +2,+2, then the main label with the same text, which gives
				// drop-shadow text.
				GUI.Label(new Rect(2,602, baseW, 28), "BRIGHTLEAF / NORTHGATE GAMES", this.labelStyleS);
				GUI.Label(new Rect(0,600, baseW, 28), "BRIGHTLEAF / NORTHGATE GAMES", this.labelStyle);
			}
			break;
			
			// Stage select. Draws the back button, the grid of unlocked stages with their coin
			// icons, a leaderboard button, the totals, and an invisible button in the lower-right
			// corner.
			case 1:	//sentaku
			{
				// BACKGROUND
				GUI.DrawTexture(new Rect(0f, 0f, baseW, baseH), this.titleImage2);
				// Back returns to the title with the back sound, the same as the Android back key
				// in Update.
				if (GUI.Button (new Rect (870, 10, this.backButton.width, this.backButton.height),this.backButton,this.labelStyle)){
					this.audio.PlayOneShot(this.seBack);
					State = 0;
				}
				
				GUI.Label(new Rect(2,42, baseW, 28), "SELECT STAGE", this.labelStyleS);
				GUI.Label(new Rect(0,40, baseW, 28), "SELECT STAGE", this.labelStyle);
				
				// Jumps to the case for the highest unlocked stage and falls through with goto
				// case down to stage 1, so exactly stages 1..highStage are drawn; highStage 3
				// draws stages 3, 2 and 1. The grid has four rows of eight: stage n sits at x = 50
				// + 110*((n-1)%8), y = 100 + 110*((n-1)/8), so stage 12 is at (380, 210). Each
				// number label sits 10 below its button top, and the coin icons sit 50 below,
				// starting 10 to the right.
				switch (this.highStage)
				{
					case 32:
						if (GUI.Button (new Rect (820, 430, this.stageButton.width, this.stageButton.height),this.stageButton,this.labelStyle)){
							this.audio.PlayOneShot(this.seButton);
							stageControl.Stage = 32;
							// Stages without a story sequence set stageControl.Stage and load the
							// gameplay scene directly.
							Application.LoadLevel("Stage");
						}
						GUI.Label(new Rect(820, 440, 90, 28), "32", labelStyle);
						// One icon per collected coin, 24 units apart. With highCoin[31] = 2, the
						// icons land at x 830 and 854.
						for(int i=0;i<highCoin[31];i++){
							GUI.DrawTexture(new Rect(830+(24*i),480,coinSIcon.width,coinSIcon.height),coinSIcon);
						}
						goto case 31;
					case 31:
						if (GUI.Button (new Rect (710, 430, this.stageButton.width, this.stageButton.height),this.stageButton,this.labelStyle)){
							this.audio.PlayOneShot(this.seButton);
							stageControl.Stage = 31;
							Application.LoadLevel("Stage");
						}
						GUI.Label(new Rect(710, 440, 90, 28), "31", labelStyle);
						for(int i=0;i<highCoin[30];i++){
							GUI.DrawTexture(new Rect(720+(24*i),480,coinSIcon.width,coinSIcon.height),coinSIcon);
						}
						goto case 30;
					case 30:
						if (GUI.Button (new Rect (600, 430, this.stageButton.width, this.stageButton.height),this.stageButton,this.labelStyle)){
							this.audio.PlayOneShot(this.seButton);
							stageControl.Stage = 30;
							Application.LoadLevel("Stage");
						}
						GUI.Label(new Rect(600, 440, 90, 28), "30", labelStyle);
						for(int i=0;i<highCoin[29];i++){
							GUI.DrawTexture(new Rect(610+(24*i),480,coinSIcon.width,coinSIcon.height),coinSIcon);
						}
						goto case 29;
					case 29:
						if (GUI.Button (new Rect (490, 430, this.stageButton.width, this.stageButton.height),this.stageButton,this.labelStyle)){
							this.audio.PlayOneShot(this.seButton);
							stageControl.Stage = 29;
							Application.LoadLevel("Stage");
						}
						GUI.Label(new Rect(490, 440, 90, 28), "29", labelStyle);
						for(int i=0;i<highCoin[28];i++){
							GUI.DrawTexture(new Rect(500+(24*i),480,coinSIcon.width,coinSIcon.height),coinSIcon);
						}
						goto case 28;
					case 28:
						if (GUI.Button (new Rect (380, 430, this.stageButton.width, this.stageButton.height),this.stageButton,this.labelStyle)){
							this.audio.PlayOneShot(this.seButton);
							stageControl.Stage = 28;
							Application.LoadLevel("Stage");
						}
						GUI.Label(new Rect(380, 440, 90, 28), "28", labelStyle);
						for(int i=0;i<highCoin[27];i++){
							GUI.DrawTexture(new Rect(390+(24*i),480,coinSIcon.width,coinSIcon.height),coinSIcon);
						}
						goto case 27;
					case 27:
						if (GUI.Button (new Rect (270, 430, this.stageButton.width, this.stageButton.height),this.stageButton,this.labelStyle)){
							this.audio.PlayOneShot(this.seButton);
							stageControl.Stage = 27;
							Application.LoadLevel("Stage");
						}
						GUI.Label(new Rect(270, 440, 90, 28), "27", labelStyle);
						for(int i=0;i<highCoin[26];i++){
							GUI.DrawTexture(new Rect(280+(24*i),480,coinSIcon.width,coinSIcon.height),coinSIcon);
						}
						goto case 26;
					case 26:
						if (GUI.Button (new Rect (160, 430, this.stageButton.width, this.stageButton.height),this.stageButton,this.labelStyle)){
							this.audio.PlayOneShot(this.seButton);
							stageControl.Stage = 26;
							Application.LoadLevel("Stage");
						}
						GUI.Label(new Rect(160, 440, 90, 28), "26", labelStyle);
						for(int i=0;i<highCoin[25];i++){
							GUI.DrawTexture(new Rect(170+(24*i),480,coinSIcon.width,coinSIcon.height),coinSIcon);
						}
						goto case 25;
					case 25:
						if (GUI.Button (new Rect (50, 430, this.stageButton.width, this.stageButton.height),this.stageButton,this.labelStyle)){
							this.audio.PlayOneShot(this.seButton);
							// Stage 25 does not load the scene here. It switches to State 4, whose
							// coroutine shows the second intermission and then loads "Stage" with
							// the stage number set on the next line.
							State = 4;
							stageControl.Stage = 25;
						}
						GUI.Label(new Rect(50, 440, 90, 28), "25", labelStyle);
						for(int i=0;i<highCoin[24];i++){
							GUI.DrawTexture(new Rect(60+(24*i),480,coinSIcon.width,coinSIcon.height),coinSIcon);
						}
						goto case 24;
					case 24:
						if (GUI.Button (new Rect (820, 320, this.stageButton.width, this.stageButton.height),this.stageButton,this.labelStyle)){
							this.audio.PlayOneShot(this.seButton);
							stageControl.Stage = 24;
							Application.LoadLevel("Stage");
						}
						GUI.Label(new Rect(820, 330, 90, 28), "24", labelStyle);
						for(int i=0;i<highCoin[23];i++){
							GUI.DrawTexture(new Rect(830+(24*i),370,coinSIcon.width,coinSIcon.height),coinSIcon);
						}
						goto case 23;
					case 23:
						if (GUI.Button (new Rect (710, 320, this.stageButton.width, this.stageButton.height),this.stageButton,this.labelStyle)){
							this.audio.PlayOneShot(this.seButton);
							stageControl.Stage = 23;
							Application.LoadLevel("Stage");
						}
						GUI.Label(new Rect(710, 330, 90, 28), "23", labelStyle);
						for(int i=0;i<highCoin[22];i++){
							GUI.DrawTexture(new Rect(720+(24*i),370,coinSIcon.width,coinSIcon.height),coinSIcon);
						}
						goto case 22;
					case 22:
						if (GUI.Button (new Rect (600, 320, this.stageButton.width, this.stageButton.height),this.stageButton,this.labelStyle)){
							this.audio.PlayOneShot(this.seButton);
							stageControl.Stage = 22;
							Application.LoadLevel("Stage");
						}
						GUI.Label(new Rect(600, 330, 90, 28), "22", labelStyle);
						for(int i=0;i<highCoin[21];i++){
							GUI.DrawTexture(new Rect(610+(24*i),370,coinSIcon.width,coinSIcon.height),coinSIcon);
						}
						goto case 21;
					case 21:
						if (GUI.Button (new Rect (490, 320, this.stageButton.width, this.stageButton.height),this.stageButton,this.labelStyle)){
							this.audio.PlayOneShot(this.seButton);
							stageControl.Stage = 21;
							Application.LoadLevel("Stage");
						}
						GUI.Label(new Rect(490, 330, 90, 28), "21", labelStyle);
						for(int i=0;i<highCoin[20];i++){
							GUI.DrawTexture(new Rect(500+(24*i),370,coinSIcon.width,coinSIcon.height),coinSIcon);
						}
						goto case 20;
					case 20:
						if (GUI.Button (new Rect (380, 320, this.stageButton.width, this.stageButton.height),this.stageButton,this.labelStyle)){
							this.audio.PlayOneShot(this.seButton);
							stageControl.Stage = 20;
							Application.LoadLevel("Stage");
						}
						GUI.Label(new Rect(380, 330, 90, 28), "20", labelStyle);
						for(int i=0;i<highCoin[19];i++){
							GUI.DrawTexture(new Rect(390+(24*i),370,coinSIcon.width,coinSIcon.height),coinSIcon);
						}
						goto case 19;
					case 19:
						if (GUI.Button (new Rect (270, 320, this.stageButton.width, this.stageButton.height),this.stageButton,this.labelStyle)){
							this.audio.PlayOneShot(this.seButton);
							stageControl.Stage = 19;
							Application.LoadLevel("Stage");
						}
						GUI.Label(new Rect(270, 330, 90, 28), "19", labelStyle);
						for(int i=0;i<highCoin[18];i++){
							GUI.DrawTexture(new Rect(280+(24*i),370,coinSIcon.width,coinSIcon.height),coinSIcon);
						}
						goto case 18;
					case 18:
						if (GUI.Button (new Rect (160, 320, this.stageButton.width, this.stageButton.height),this.stageButton,this.labelStyle)){
							this.audio.PlayOneShot(this.seButton);
							stageControl.Stage = 18;
							Application.LoadLevel("Stage");
						}
						GUI.Label(new Rect(160, 330, 90, 28), "18", labelStyle);
						for(int i=0;i<highCoin[17];i++){
							GUI.DrawTexture(new Rect(170+(24*i),370,coinSIcon.width,coinSIcon.height),coinSIcon);
						}
						goto case 17;
					case 17:
						if (GUI.Button (new Rect (50, 320, this.stageButton.width, this.stageButton.height),this.stageButton,this.labelStyle)){
							this.audio.PlayOneShot(this.seButton);
							// Stage 17 likewise goes through State 3, the first intermission,
							// before the scene loads.
							State = 3;
							stageControl.Stage = 17;
						}
						GUI.Label(new Rect(50, 330, 90, 28), "17", labelStyle);
						for(int i=0;i<highCoin[16];i++){
							GUI.DrawTexture(new Rect(60+(24*i),370,coinSIcon.width,coinSIcon.height),coinSIcon);
						}
						goto case 16;
					case 16:
						if (GUI.Button (new Rect (820, 210, this.stageButton.width, this.stageButton.height),this.stageButton,this.labelStyle)){
							this.audio.PlayOneShot(this.seButton);
							stageControl.Stage = 16;
							Application.LoadLevel("Stage");
						}
						GUI.Label(new Rect(820, 220, 90, 28), "16", labelStyle);
						for(int i=0;i<highCoin[15];i++){
							GUI.DrawTexture(new Rect(830+(24*i),260,coinSIcon.width,coinSIcon.height),coinSIcon);
						}
						goto case 15;
					case 15:
						if (GUI.Button (new Rect (710, 210, this.stageButton.width, this.stageButton.height),this.stageButton,this.labelStyle)){
							this.audio.PlayOneShot(this.seButton);
							stageControl.Stage = 15;
							Application.LoadLevel("Stage");
						}
						GUI.Label(new Rect(710, 220, 90, 28), "15", labelStyle);
						for(int i=0;i<highCoin[14];i++){
							GUI.DrawTexture(new Rect(720+(24*i),260,coinSIcon.width,coinSIcon.height),coinSIcon);
						}
						goto case 14;
					case 14:
						if (GUI.Button (new Rect (600, 210, this.stageButton.width, this.stageButton.height),this.stageButton,this.labelStyle)){
							this.audio.PlayOneShot(this.seButton);
							stageControl.Stage = 14;
							Application.LoadLevel("Stage");
						}
						GUI.Label(new Rect(600, 220, 90, 28), "14", labelStyle);
						for(int i=0;i<highCoin[13];i++){
							GUI.DrawTexture(new Rect(610+(24*i),260,coinSIcon.width,coinSIcon.height),coinSIcon);
						}
						goto case 13;
					case 13:
						if (GUI.Button (new Rect (490, 210, this.stageButton.width, this.stageButton.height),this.stageButton,this.labelStyle)){
							this.audio.PlayOneShot(this.seButton);
							stageControl.Stage = 13;
							Application.LoadLevel("Stage");
						}
						GUI.Label(new Rect(490, 220, 90, 28), "13", labelStyle);
						for(int i=0;i<highCoin[12];i++){
							GUI.DrawTexture(new Rect(500+(24*i),260,coinSIcon.width,coinSIcon.height),coinSIcon);
						}
						goto case 12;
					case 12:
						if (GUI.Button (new Rect (380, 210, this.stageButton.width, this.stageButton.height),this.stageButton,this.labelStyle)){
							this.audio.PlayOneShot(this.seButton);
							stageControl.Stage = 12;
							Application.LoadLevel("Stage");
						}
						GUI.Label(new Rect(380, 220, 90, 28), "12", labelStyle);
						for(int i=0;i<highCoin[11];i++){
							GUI.DrawTexture(new Rect(390+(24*i),260,coinSIcon.width,coinSIcon.height),coinSIcon);
						}
						goto case 11;
					case 11:
						if (GUI.Button (new Rect (270, 210, this.stageButton.width, this.stageButton.height),this.stageButton,this.labelStyle)){
							this.audio.PlayOneShot(this.seButton);
							stageControl.Stage = 11;
							Application.LoadLevel("Stage");
						}
						GUI.Label(new Rect(270, 220, 90, 28), "11", labelStyle);
						for(int i=0;i<highCoin[10];i++){
							GUI.DrawTexture(new Rect(280+(24*i),260,coinSIcon.width,coinSIcon.height),coinSIcon);
						}
						goto case 10;
					case 10:
						if (GUI.Button (new Rect (160, 210, this.stageButton.width, this.stageButton.height),this.stageButton,this.labelStyle)){
							this.audio.PlayOneShot(this.seButton);
							stageControl.Stage = 10;
							Application.LoadLevel("Stage");
						}
						GUI.Label(new Rect(160, 220, 90, 28), "10", labelStyle);
						for(int i=0;i<highCoin[9];i++){
							GUI.DrawTexture(new Rect(170+(24*i),260,coinSIcon.width,coinSIcon.height),coinSIcon);
						}
						goto case 9;
					case 9:
						if (GUI.Button (new Rect (50, 210, this.stageButton.width, this.stageButton.height),this.stageButton,this.labelStyle)){
							this.audio.PlayOneShot(this.seButton);
							stageControl.Stage = 9;
							Application.LoadLevel("Stage");
						}
						GUI.Label(new Rect(50, 220, 90, 28), "9", labelStyle);
						for(int i=0;i<highCoin[8];i++){
							GUI.DrawTexture(new Rect(60+(24*i),260,coinSIcon.width,coinSIcon.height),coinSIcon);
						}
						goto case 8;
					case 8:
						if (GUI.Button (new Rect (820, 100, this.stageButton.width, this.stageButton.height),this.stageButton,this.labelStyle)){
							this.audio.PlayOneShot(this.seButton);
							stageControl.Stage = 8;
							Application.LoadLevel("Stage");
						}
						GUI.Label(new Rect(820, 110, 90, 28), "8", labelStyle);
						for(int i=0;i<highCoin[7];i++){
							GUI.DrawTexture(new Rect(830+(24*i),150,coinSIcon.width,coinSIcon.height),coinSIcon);
						}
						goto case 7;
					case 7:
						if (GUI.Button (new Rect (710, 100, this.stageButton.width, this.stageButton.height),this.stageButton,this.labelStyle)){
							this.audio.PlayOneShot(this.seButton);
							stageControl.Stage = 7;
							Application.LoadLevel("Stage");
						}
						GUI.Label(new Rect(710, 110, 90, 28), "7", labelStyle);
						for(int i=0;i<highCoin[6];i++){
							GUI.DrawTexture(new Rect(720+(24*i),150,coinSIcon.width,coinSIcon.height),coinSIcon);
						}
						goto case 6;
					case 6:
						if (GUI.Button (new Rect (600, 100, this.stageButton.width, this.stageButton.height),this.stageButton,this.labelStyle)){
							this.audio.PlayOneShot(this.seButton);
							stageControl.Stage = 6;
							Application.LoadLevel("Stage");
						}
						GUI.Label(new Rect(600, 110, 90, 28), "6", labelStyle);
						for(int i=0;i<highCoin[5];i++){
							GUI.DrawTexture(new Rect(610+(24*i),150,coinSIcon.width,coinSIcon.height),coinSIcon);
						}
						goto case 5;
					case 5:
						if (GUI.Button (new Rect (490, 100, this.stageButton.width, this.stageButton.height),this.stageButton,this.labelStyle)){
							this.audio.PlayOneShot(this.seButton);
							stageControl.Stage = 5;
							Application.LoadLevel("Stage");
						}
						GUI.Label(new Rect(490, 110, 90, 28), "5", labelStyle);
						for(int i=0;i<highCoin[4];i++){
							GUI.DrawTexture(new Rect(500+(24*i),150,coinSIcon.width,coinSIcon.height),coinSIcon);
						}
						goto case 4;
					case 4:
						if (GUI.Button (new Rect (380, 100, this.stageButton.width, this.stageButton.height),this.stageButton,this.labelStyle)){
							this.audio.PlayOneShot(this.seButton);
							stageControl.Stage = 4;
							Application.LoadLevel("Stage");
						}
						GUI.Label(new Rect(380, 110, 90, 28), "4", labelStyle);
						for(int i=0;i<highCoin[3];i++){
							GUI.DrawTexture(new Rect(390+(24*i),150,coinSIcon.width,coinSIcon.height),coinSIcon);
						}
						goto case 3;
					case 3:
						if (GUI.Button (new Rect (270, 100, this.stageButton.width, this.stageButton.height),this.stageButton,this.labelStyle)){
							this.audio.PlayOneShot(this.seButton);
							stageControl.Stage = 3;
							Application.LoadLevel("Stage");
						}
						GUI.Label(new Rect(270, 110, 90, 28), "3", labelStyle);
						for(int i=0;i<highCoin[2];i++){
							GUI.DrawTexture(new Rect(280+(24*i),150,coinSIcon.width,coinSIcon.height),coinSIcon);
						}
						goto case 2;
					case 2:
						if (GUI.Button (new Rect (160, 100, this.stageButton.width, this.stageButton.height),this.stageButton,this.labelStyle)){
							this.audio.PlayOneShot(this.seButton);
							stageControl.Stage = 2;
							Application.LoadLevel("Stage");
						}
						GUI.Label(new Rect(160, 110, 90, 28), "2", labelStyle);
						for(int i=0;i<highCoin[1];i++){
							GUI.DrawTexture(new Rect(170+(24*i),150,coinSIcon.width,coinSIcon.height),coinSIcon);
						}
						goto case 1;
					case 1:
						if (GUI.Button (new Rect (50, 100, this.stageButton.width, this.stageButton.height),this.stageButton,this.labelStyle)){
							this.audio.PlayOneShot(this.seButton);
							// Stage 1 goes through State 2, the opening sequence, before the scene
							// loads.
							State = 2;
							stageControl.Stage = 1;
						}
						GUI.Label(new Rect(50, 110, 90, 28), "1", labelStyle);
						for(int i=0;i<highCoin[0];i++){
							GUI.DrawTexture(new Rect(60+(24*i),150,coinSIcon.width,coinSIcon.height),coinSIcon);
						}
						// Only case 1 breaks. Every other case reaches it through the goto chain.
						break;
				}
				
				if (GUI.Button (new Rect (10, 550, this.gamecenterButton.width, this.gamecenterButton.height),this.gamecenterButton,this.labelStyle)){
					this.audio.PlayOneShot(this.seButton);
					// Opens the all-time leaderboard through GameCenterBinding.
					GameCenterBinding.showLeaderboardWithTimeScope(GameCenterLeaderboardTimeScope.AllTime);
				}
				
				// Display the total coins and the total score
				string totalScoreStr = ("00000000"+this.totalScore).Substring(("00000000"+this.totalScore).Length-8,8);
				// totalScoreStr above prefixes eight zeros and keeps the last eight characters.
				// For a score of 12345, "0000000012345" becomes "00012345"; a score with more than
				// eight digits keeps only its low eight.
				GUI.Label(new Rect(2,562, baseW, 28), "TOTAL-COIN "+this.totalCoin+"/96", this.labelStyleS);
				GUI.Label(new Rect(0,560, baseW, 28), "TOTAL-COIN "+this.totalCoin+"/96", this.labelStyle);
				GUI.Label(new Rect(2,602, baseW, 28), "TOTAL-SCORE "+totalScoreStr, this.labelStyleS);		
				GUI.Label(new Rect(0,600, baseW, 28), "TOTAL-SCORE "+totalScoreStr, this.labelStyle);		

				// Invisible button: an empty caption covering the 80x80 lower-right corner of the
				// design space, from (880, 560) to (960, 640).
				if (GUI.Button (new Rect (baseW-80, baseH-80, 80, 80),string.Empty,this.labelStyle)){
					this.urawaza++;
					// On the 32nd press every stage is unlocked and saved. highStage is also
					// changed in memory, so the full grid appears on the next OnGUI call.
					switch (this.urawaza)
					{
						case 32:
							this.audio.PlayOneShot(this.seButton);
							this.highStage = 32;
							PlayerPrefs.SetInt("highStage", this.highStage);
							break;	
					}
					// On the 64th press every stage gets 3 coins, each saved under its own key,
					// and totalCoin is rebuilt to 96; totalScore is not touched. Later presses
					// match neither value and do nothing.
					if(this.urawaza==64){
							this.audio.PlayOneShot(this.seButton);
							this.totalCoin = 0;
							for(int i=0;i<highCoin.Length;i++){
								highCoin[i]=3;
								PlayerPrefs.SetInt("highCoin"+(i+1), highCoin[i]);
								this.totalCoin += highCoin[i];
							}
					}
				}
				
			}
			break;	
			
			case 2:	//opening
			{
				// Story states draw nothing through GUI; the visuals come from the GUITexture
				// layers. StartCoroutine runs the coroutine up to its first yield straight away,
				// and that first step sets storyFlag1, so later OnGUI calls see the flag and skip.
				if(!this.storyFlag1) StartCoroutine(PlayStoryOpening());
			}		
			break;	
			
			case 3:	//Intermission-1
			{
				// Same guard as the opening, using storyFlag2 for the first intermission.
				if(!this.storyFlag2) StartCoroutine(PlayStoryIntermission1());
			}
			break;
			
			case 4:	//Intermission-2
			{
				// Same guard, using storyFlag3 for the second intermission.
				if(!this.storyFlag3) StartCoroutine(PlayStoryIntermission2());
			}
			break;

			case 5:	//ending
			{
				// Same guard, using storyFlag4 for the ending. The ending coroutine finishes by
				// switching to the credits.
				if(!this.storyFlag4) StartCoroutine(PlayStoryEnding());
			}	
			break;
		
			case 99:
			{
				// Credits screen. Uses the same background as stage select and a back button to
				// the title, and draws the text as a shadow label followed by the main label.
				GUI.DrawTexture(new Rect(0f, 0f, baseW, baseH), this.titleImage2);
				if (GUI.Button (new Rect (870, 10, this.backButton.width, this.backButton.height),this.backButton,this.labelStyle)){
					this.audio.PlayOneShot(this.seBack);
					State = 0;
				}
				GUI.Label(new Rect(2,2, baseW, baseH), 
					"CREDITS\n\n\n"
					+"GAME DESIGN\n"
					+"ALEX REED & SAM PARKER\n\n"
					+"GAME PROGRAM & SYSTEM DESIGN\n"
					+"ALEX REED\n\n"
					+"2D/3D GRAPHICS\n"
					+"SAM PARKER\n\n"
					+"MUSIC & SOUND EFFECTS\n"
					+"TEAM BLUEWAVE\n\n"
					+"SPECIAL THANKS TO\n"
					+"CHRIS MORGAN\n\n\n"
					+"BRIGHTLEAF / NORTHGATE GAMES", this.labelStyleS);
				GUI.Label(new Rect(0,0, baseW, baseH), 
					"CREDITS\n\n\n"
					+"GAME DESIGN\n"
					+"ALEX REED & SAM PARKER\n\n"
					+"GAME PROGRAM & SYSTEM DESIGN\n"
					+"ALEX REED\n\n"
					+"2D/3D GRAPHICS\n"
					+"SAM PARKER\n\n"
					+"MUSIC & SOUND EFFECTS\n"
					+"TEAM BLUEWAVE\n\n"
					+"SPECIAL THANKS TO\n"
					+"CHRIS MORGAN\n\n\n"
					+"BRIGHTLEAF / NORTHGATE GAMES", this.labelStyle);
			}
			break;
		}
	}

	/// <summary>
	/// Opening sequence for stage 1. Starts looping music and resets all five layers to empty
	/// screen-sized rects. It then reveals panels in two pages with waits and movement, and finally
	/// loads the gameplay scene, with stageControl.Stage already set to 1 by the select button.
	/// </summary>
	IEnumerator PlayStoryOpening ()
	{
		// Set before the first yield, so OnGUI does not start a second copy.
		this.storyFlag1 = true;
		
		this.audio.clip = this.bgmOpening;
		// Looping keeps the track going however long the opening takes.
		this.audio.loop = true;
		this.audio.Play ();
				
		// opening1
		this.storyTexture1.texture = null;
		{
			// Rect is a struct, so each block reads pixelInset, edits the copy and assigns it
			// back. Offsetting x and y by minus half the screen size centres the screen-sized rect
			// on the layer's position.
			Rect inset = this.storyTexture1.pixelInset;
			inset.width = Screen.width;
			inset.height = Screen.height;
			inset.x = -Screen.width/2;
			inset.y = -Screen.height/2;
			this.storyTexture1.pixelInset = inset;
		}
		
		this.storyTexture2.texture = null;
		{
			Rect inset = this.storyTexture2.pixelInset;
			inset.width = Screen.width;
			inset.height = Screen.height;
			inset.x = -Screen.width/2;
			inset.y = -Screen.height/2;
			this.storyTexture2.pixelInset = inset;
		}		
		
		this.storyTexture3.texture = null;
		{
			Rect inset = this.storyTexture3.pixelInset;
			inset.width = Screen.width;
			inset.height = Screen.height;
			inset.x = -Screen.width/2;
			inset.y = -Screen.height/2;
			this.storyTexture3.pixelInset = inset;
		}		
	
		this.storyTexture4.texture = null;
		{
			Rect inset = this.storyTexture4.pixelInset;
			inset.width = Screen.width;
			inset.height = Screen.height;
			inset.x = -Screen.width/2;
			inset.y = -Screen.height/2;
			this.storyTexture4.pixelInset = inset;
		}

		this.storyTexture5.texture = null;
		{
			Rect inset = this.storyTexture5.pixelInset;
			inset.width = Screen.width;
			inset.height = Screen.height;
			inset.x = -Screen.width/2;
			inset.y = -Screen.height/2;
			this.storyTexture5.pixelInset = inset;
		}				
		
		// First panel, followed by a 3-second pause.
		this.storyTexture1.texture = this.openingImage1_1_1;
		yield return new WaitForSeconds(3f);
		
		this.storyTexture2.texture = this.openingImage1_1_2;
		{
			Rect inset = this.storyTexture2.pixelInset;
			// Starts the second panel 100 pixels low so it can slide up into place.
			inset.y = -Screen.height/2-100;
			this.storyTexture2.pixelInset = inset;
		}		
		// Raises the panel 5 pixels every 0.05 s until it reaches the centred y: 100 / 5 = 20
		// steps, about 1 second.
		while(this.storyTexture2.pixelInset.y<-Screen.height/2){
			{
				Rect inset = this.storyTexture2.pixelInset;
				inset.y += 5;
				this.storyTexture2.pixelInset = inset;
			}
			yield return new WaitForSeconds(0.05f);
		}		
		yield return new WaitForSeconds(1.5f);

		this.storyTexture3.texture = this.openingImage1_2;
		yield return new WaitForSeconds(3f);

		this.storyTexture4.texture = this.openingImage1_3_1;
		this.storyTexture5.texture = this.openingImage1_3_2;
		// Shakes the fifth layer: even steps move it down 5 and odd steps move it up 5. After 60
		// steps, about 3 seconds, it is back where it began.
		for(int i=0;i<60;i++){
			Rect inset = this.storyTexture5.pixelInset;
			if(i % 2 != 0){
				inset.y += 5;
			}else{
				inset.y -= 5;
			}
			this.storyTexture5.pixelInset = inset;
			yield return new WaitForSeconds(0.05f);
		}
		
		// Clears the first page. Layers 1 and 2 slide left, 4 and 5 slide right and 3 slides down,
		// 40 pixels per 0.05 s, until layer 3 is at or below minus twice the screen height. On a
		// 640-pixel-high screen, layer 3 goes from -320 to -1280 in 24 steps, about 1.2 seconds.
		while(this.storyTexture3.pixelInset.y>-Screen.height*2){
			{
				Rect inset = this.storyTexture1.pixelInset;
				inset.x -= 40;
				this.storyTexture1.pixelInset = inset;
			}
			{
				Rect inset = this.storyTexture2.pixelInset;
				inset.x -= 40;
				this.storyTexture2.pixelInset = inset;
			}
			{
				Rect inset = this.storyTexture3.pixelInset;
				inset.y -= 40;
				this.storyTexture3.pixelInset = inset;
			}
			{
				Rect inset = this.storyTexture4.pixelInset;
				inset.x += 40;
				this.storyTexture4.pixelInset = inset;
			}
			{
				Rect inset = this.storyTexture5.pixelInset;
				inset.x += 40;
				this.storyTexture5.pixelInset = inset;
			}
			yield return new WaitForSeconds(0.05f);
		}
		
		// opening2
		this.storyTexture1.texture = null;
		{
			// Empties each layer and moves it back only along the axis it slid on, since the other
			// axis was never changed.
			Rect inset = this.storyTexture1.pixelInset;
			inset.x = -Screen.width/2;
			this.storyTexture1.pixelInset = inset;
		}			
		
		this.storyTexture2.texture = null;		
		{
			Rect inset = this.storyTexture2.pixelInset;
			inset.x = -Screen.width/2;
			this.storyTexture2.pixelInset = inset;
		}			
		
		this.storyTexture3.texture = null;
		{
			Rect inset = this.storyTexture3.pixelInset;
			inset.y = -Screen.height/2;
			this.storyTexture3.pixelInset = inset;
		}			
		
		this.storyTexture4.texture = null;
		{
			Rect inset = this.storyTexture4.pixelInset;
			inset.x = -Screen.width/2;
			this.storyTexture4.pixelInset = inset;
		}		
		
		this.storyTexture5.texture = null;
		{
			Rect inset = this.storyTexture5.pixelInset;
			inset.y = -Screen.height/2;
			this.storyTexture5.pixelInset = inset;
		}		
		
		// One second of empty screen between the two pages.
		yield return new WaitForSeconds(1f);
		
		this.storyTexture1.texture = this.openingImage2_1;
		yield return new WaitForSeconds(3f);
		
		this.storyTexture2.texture = this.openingImage2_2_1;
		yield return new WaitForSeconds(3f);

		this.storyTexture3.texture = this.openingImage2_2_2;
		{
			Rect inset = this.storyTexture3.pixelInset;
			// Same slide-in as on the first page, but with 0.1 s steps it takes about 2 seconds.
			inset.y = -Screen.height/2-100;
			this.storyTexture3.pixelInset = inset;
		}		
		while(this.storyTexture3.pixelInset.y<-Screen.height/2){
			{
				Rect inset = this.storyTexture3.pixelInset;
				inset.y += 5;
				this.storyTexture3.pixelInset = inset;
			}
			yield return new WaitForSeconds(0.1f);
		}		
		yield return new WaitForSeconds(1.5f);

		this.storyTexture4.texture = this.openingImage2_3;
		yield return new WaitForSeconds(3f);

		// Loads the gameplay scene. stageControl.Stage was set by the select button before State
		// changed.
		Application.LoadLevel("Stage");
		this.storyFlag1 = false;
	}

	/// <summary>
	/// Resets the five layers the same way as the opening, shows one image for 5 seconds, then
	/// loads the gameplay scene for stage 17. The current music is left as it is.
	/// </summary>
	IEnumerator PlayStoryIntermission1 ()
	{
		this.storyFlag2 = true;
		
		this.storyTexture1.texture = null;
		{
			Rect inset = this.storyTexture1.pixelInset;
			inset.width = Screen.width;
			inset.height = Screen.height;
			inset.x = -Screen.width/2;
			inset.y = -Screen.height/2;
			this.storyTexture1.pixelInset = inset;
		}
		
		this.storyTexture2.texture = null;
		{
			Rect inset = this.storyTexture2.pixelInset;
			inset.width = Screen.width;
			inset.height = Screen.height;
			inset.x = -Screen.width/2;
			inset.y = -Screen.height/2;
			this.storyTexture2.pixelInset = inset;
		}			
		
		this.storyTexture3.texture = null;
		{
			Rect inset = this.storyTexture3.pixelInset;
			inset.width = Screen.width;
			inset.height = Screen.height;
			inset.x = -Screen.width/2;
			inset.y = -Screen.height/2;
			this.storyTexture3.pixelInset = inset;
		}			
	
		this.storyTexture4.texture = null;
		{
			Rect inset = this.storyTexture4.pixelInset;
			inset.width = Screen.width;
			inset.height = Screen.height;
			inset.x = -Screen.width/2;
			inset.y = -Screen.height/2;
			this.storyTexture4.pixelInset = inset;
		}

		this.storyTexture5.texture = null;
		{
			Rect inset = this.storyTexture5.pixelInset;
			inset.width = Screen.width;
			inset.height = Screen.height;
			inset.x = -Screen.width/2;
			inset.y = -Screen.height/2;
			this.storyTexture5.pixelInset = inset;
		}		
		
		// Only layer 1 is used. The other four stay empty after the reset.
		this.storyTexture1.texture = this.intermission1Image;
		yield return new WaitForSeconds(5f);
		Application.LoadLevel("Stage");
		this.storyFlag2 = false;
	}

	/// <summary>
	/// Same as the first intermission but with the second image; it is entered from stage 25.
	/// </summary>
	IEnumerator PlayStoryIntermission2 ()
	{
		this.storyFlag3 = true;
		
		this.storyTexture1.texture = null;
		{
			Rect inset = this.storyTexture1.pixelInset;
			inset.width = Screen.width;
			inset.height = Screen.height;
			inset.x = -Screen.width/2;
			inset.y = -Screen.height/2;
			this.storyTexture1.pixelInset = inset;
		}
		
		this.storyTexture2.texture = null;
		{
			Rect inset = this.storyTexture2.pixelInset;
			inset.width = Screen.width;
			inset.height = Screen.height;
			inset.x = -Screen.width/2;
			inset.y = -Screen.height/2;
			this.storyTexture2.pixelInset = inset;
		}			
		
		this.storyTexture3.texture = null;
		{
			Rect inset = this.storyTexture3.pixelInset;
			inset.width = Screen.width;
			inset.height = Screen.height;
			inset.x = -Screen.width/2;
			inset.y = -Screen.height/2;
			this.storyTexture3.pixelInset = inset;
		}			
	
		this.storyTexture4.texture = null;
		{
			Rect inset = this.storyTexture4.pixelInset;
			inset.width = Screen.width;
			inset.height = Screen.height;
			inset.x = -Screen.width/2;
			inset.y = -Screen.height/2;
			this.storyTexture4.pixelInset = inset;
		}

		this.storyTexture5.texture = null;
		{
			Rect inset = this.storyTexture5.pixelInset;
			inset.width = Screen.width;
			inset.height = Screen.height;
			inset.x = -Screen.width/2;
			inset.y = -Screen.height/2;
			this.storyTexture5.pixelInset = inset;
		}		
		
		this.storyTexture1.texture = this.intermission2Image;
		yield return new WaitForSeconds(5f);
		Application.LoadLevel("Stage");
		this.storyFlag3 = false;
	}

	/// <summary>
	/// Plays the ending music once, then a shaken first page, a sliding exit and a second page. If
	/// totalCoin is at least 96 it adds a third page, and then it switches to the credits.
	/// </summary>
	IEnumerator PlayStoryEnding ()
	{
		this.storyFlag4 = true;
		
		this.audio.clip = this.bgmEnding;
		this.audio.loop = false;
		// loop is false, so the ending track plays through once during the sequence.
		this.audio.Play ();
				
		// ending1
		this.storyTexture1.texture = null;
		{
			Rect inset = this.storyTexture1.pixelInset;
			inset.width = Screen.width;
			inset.height = Screen.height;
			inset.x = -Screen.width/2;
			inset.y = -Screen.height/2;
			this.storyTexture1.pixelInset = inset;
		}
		
		this.storyTexture2.texture = null;
		{
			Rect inset = this.storyTexture2.pixelInset;
			inset.width = Screen.width;
			inset.height = Screen.height;
			inset.x = -Screen.width/2;
			inset.y = -Screen.height/2;
			this.storyTexture2.pixelInset = inset;
		}			
		
		this.storyTexture3.texture = null;
		{
			Rect inset = this.storyTexture3.pixelInset;
			inset.width = Screen.width;
			inset.height = Screen.height;
			inset.x = -Screen.width/2;
			inset.y = -Screen.height/2;
			this.storyTexture3.pixelInset = inset;
		}			
	
		this.storyTexture4.texture = null;
		{
			Rect inset = this.storyTexture4.pixelInset;
			inset.width = Screen.width;
			inset.height = Screen.height;
			inset.x = -Screen.width/2;
			inset.y = -Screen.height/2;
			this.storyTexture4.pixelInset = inset;
		}

		this.storyTexture5.texture = null;
		{
			Rect inset = this.storyTexture5.pixelInset;
			inset.width = Screen.width;
			inset.height = Screen.height;
			inset.x = -Screen.width/2;
			inset.y = -Screen.height/2;
			this.storyTexture5.pixelInset = inset;
		}				
		
		this.storyTexture1.texture = this.endingImage1_1_1;
		this.storyTexture2.texture = this.endingImage1_1_2;
		// Same shake as in the opening, applied to layer 2: 60 steps of 5 pixels with no net
		// movement, about 3 seconds.
		for(int i=0;i<60;i++){
			Rect inset = this.storyTexture2.pixelInset;
			if(i % 2 != 0){
				inset.y += 5;
			}else{
				inset.y -= 5;
			}
			this.storyTexture2.pixelInset = inset;
			yield return new WaitForSeconds(0.05f);
		}
		this.storyTexture3.texture = this.endingImage1_2;
		yield return new WaitForSeconds(3f);

		this.storyTexture4.texture = this.endingImage1_3;
		yield return new WaitForSeconds(3f);
		
		// Same exit slide as the opening. Layer 5 is left alone because the ending never gives it
		// a texture.
		while(this.storyTexture3.pixelInset.y>-Screen.height*2){
			{
				Rect inset = this.storyTexture1.pixelInset;
				inset.x -= 40;
				this.storyTexture1.pixelInset = inset;
			}
			{
				Rect inset = this.storyTexture2.pixelInset;
				inset.x -= 40;
				this.storyTexture2.pixelInset = inset;
			}
			{
				Rect inset = this.storyTexture3.pixelInset;
				inset.y -= 40;
				this.storyTexture3.pixelInset = inset;
			}
			{
				Rect inset = this.storyTexture4.pixelInset;
				inset.x += 40;
				this.storyTexture4.pixelInset = inset;
			}
			yield return new WaitForSeconds(0.05f);
		}
			
		// Resets layers 1 to 4 for the second page. Unlike the opening, there is no wait before
		// its first panel.
		this.storyTexture1.texture = null;		
		{
			Rect inset = this.storyTexture1.pixelInset;
			inset.x = -Screen.width/2;
			this.storyTexture1.pixelInset = inset;
		}			
		
		this.storyTexture2.texture = null;		
		{
			Rect inset = this.storyTexture2.pixelInset;
			inset.x = -Screen.width/2;
			this.storyTexture2.pixelInset = inset;
		}			
		
		this.storyTexture3.texture = null;
		{
			Rect inset = this.storyTexture3.pixelInset;
			inset.y = -Screen.height/2;
			this.storyTexture3.pixelInset = inset;
		}			
		
		this.storyTexture4.texture = null;
		{
			Rect inset = this.storyTexture4.pixelInset;
			inset.x = -Screen.width/2;
			this.storyTexture4.pixelInset = inset;
		}		
		
		// ending2
		this.storyTexture1.texture = this.endingImage2_1;
		yield return new WaitForSeconds(3f);
		
		this.storyTexture2.texture = this.endingImage2_2;
		yield return new WaitForSeconds(3f);

		this.storyTexture3.texture = this.endingImage2_3;		
		yield return new WaitForSeconds(3f);
		
		// if cleared
		if(this.totalCoin>=96){
			// The third page plays only when totalCoin, as loaded by Start, is 96 or more. Its
			// reset clears only layers 1 to 3, the ones it refills.
			this.storyTexture1.texture = null;		
			{
				Rect inset = this.storyTexture1.pixelInset;
				inset.x = -Screen.width/2;
				this.storyTexture1.pixelInset = inset;
			}			
			
			this.storyTexture2.texture = null;		
			{
				Rect inset = this.storyTexture2.pixelInset;
				inset.x = -Screen.width/2;
				this.storyTexture2.pixelInset = inset;
			}			
		
			this.storyTexture3.texture = null;		
			{
				Rect inset = this.storyTexture3.pixelInset;
				inset.y = -Screen.height/2;
				this.storyTexture3.pixelInset = inset;
			}			

			this.storyTexture1.texture = this.endingImage3_1;
			yield return new WaitForSeconds(3f);
		
			this.storyTexture2.texture = this.endingImage3_2;
			yield return new WaitForSeconds(3f);
	
			this.storyTexture3.texture = this.endingImage3_3;
			yield return new WaitForSeconds(3f);
		}
		
		// Ends on the credits instead of loading a scene. From there, Update and OnGUI take over.
		titleControl.State = 99;
		// Calls Start again to re-read highStage, scores and coins from PlayerPrefs, so the select
		// screen shows the saved values when the player returns to it.
		this.Start ();
		this.storyFlag4 = false;
	}	
}
