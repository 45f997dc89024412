/*
 * Runs one stage of a cannon game: it builds the level from a CSV text asset, drives play through
 * the static State number, and draws the on-screen interface. Start picks the sky, music and map
 * for the static Stage number. It then instantiates prefabs into a 25×25×10 grid and counts the
 * objects tagged "Enemy". Update steps the State machine: intro zoom, aiming, flight, a side view,
 * respawn, clear (98) and game over (99). OnGUI draws the screens that belong to each State and
 * can move State forward. Because State, Stage, Score, Coin, playerCount, enemyCount and bombFlag
 * are static, other scripts can read and change them, and Stage keeps its value when a scene is
 * loaded again.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class stageControl : MonoBehaviour {

  // 0:PC, 1:Mobile, 2:Console
  public static int PF;

  /// <summary>
  /// Chooses the map asset, sky and music in Start. It keeps its value when the scene is reloaded,
  /// so raising it and then loading "Stage" again starts the next stage.
  /// </summary>
  public static int Stage = 1;

  /// <summary>
  /// Design resolution for all GUI rectangles; OnGUI scales these 960×640 units to the real screen.
  /// </summary>
  private float baseW = 960.0f;
  private float baseH = 640.0f;

  //iPhone
  private Vector3 motionSensor;
  /// <summary>
  /// Added to the smoothed accelerometer value every frame. With a steady reading a, the update m =
  /// (m + a)/2 + c settles at m = a + 2c, so x settles 0.6 above the raw tilt.
  /// </summary>
  private Vector3 msCalibration = new Vector3(0.3f,0,0);
  public GUIStyle labelStyle;
  public GUIStyle labelStyleS;
  public GameObject messagePrefab;
  /// <summary>
  /// Text for the next DrawMessage call. It is assigned just before that call.
  /// </summary>
  public static string messageStr;

  public Texture2D fadeinoutImage;
  /// <summary>
  /// Starts at 1 (fully opaque). OnGUI lowers it during the intro and raises it again during game
  /// over.
  /// </summary>
  private float fadeinoutAlpha = 1.0f;


  /// <summary>
  /// Sets PF to 0, 1 or 2 from the runtime platform. On any platform not listed, PF keeps its
  /// current value, which is 0 the first time.
  /// </summary>
  public void Awake () {

    if(Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXDashboardPlayer || Application.platform == RuntimePlatform.OSXWebPlayer || Application.platform == RuntimePlatform.FlashPlayer || Application.platform == RuntimePlatform.NaCl ) {
      PF = 0;
    } else if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
      PF = 1;
    } else if(Application.platform == RuntimePlatform.WiiPlayer || Application.platform == RuntimePlatform.PS3 || Application.platform == RuntimePlatform.XBOX360 ) {
      PF = 2;
    }

  }

  /// <summary>
  /// Phase of the stage. The values used are 0 intro, 1 mobile hint screen, 2 aiming, 3 flight, 4
  /// and 5 side view, 6 respawn, 98 cleared and 99 game over. This class never assigns 4 or 6; it
  /// only reacts to them.
  /// </summary>
  public static int State;

  private int highStage;

  private string stageName;

  public static int Score;
  private int highScore;

  public static int Coin;
  private int highCoin;

  public static int playerCount;

  public static int enemyCount;

  public GameObject playerCenter;
  public GameObject player;
  public GameObject playerParticle;
  public GameObject playerShadow;
  private Vector3 respawnPlayerPosition;
  private Quaternion respawnPlayerRotation;

  public GameObject cannonCannon;
  public GameObject cannonDodai;
  public GameObject cannonParticle;

  public GameObject pigAngle;

  public Camera playerCamera;
  public Camera sideCamera;
  public Camera skyCamera;

  public Material daySkybox;
  public Material sunsetSkybox;
  public Material nightSkybox;

  public GameObject stageCenter;
  /// <summary>
  /// Map size in cells. Each level takes mapRows data lines plus one separator line in the CSV.
  /// </summary>
  private int mapLevels = 10;
  private int mapCols = 25;
  private int mapRows = 25;

  public TextAsset mapCSV01;
  public TextAsset mapCSV02;
  public TextAsset mapCSV03;
  public TextAsset mapCSV04;
  public TextAsset mapCSV05;
  public TextAsset mapCSV06;
  public TextAsset mapCSV07;
  public TextAsset mapCSV08;
  public TextAsset mapCSV09;
  public TextAsset mapCSV10;
  public TextAsset mapCSV11;
  public TextAsset mapCSV12;
  public TextAsset mapCSV13;
  public TextAsset mapCSV14;
  public TextAsset mapCSV15;
  public TextAsset mapCSV16;
  public TextAsset mapCSV17;
  public TextAsset mapCSV18;
  public TextAsset mapCSV19;
  public TextAsset mapCSV20;
  public TextAsset mapCSV21;
  public TextAsset mapCSV22;
  public TextAsset mapCSV23;
  public TextAsset mapCSV24;
  public TextAsset mapCSV25;
  public TextAsset mapCSV26;
  public TextAsset mapCSV27;
  public TextAsset mapCSV28;
  public TextAsset mapCSV29;
  public TextAsset mapCSV30;
  public TextAsset mapCSV31;
  public TextAsset mapCSV32;

  public GameObject blockPrefab01;
  public GameObject blockPrefab02;
  public GameObject blockPrefab03;
  public GameObject blockPrefab04;
  public GameObject lightPrefab05;
  public GameObject bombPrefab06;
  public GameObject coinPrefab07;
  public GameObject treePrefab08;
  public GameObject walfPrefab09;

  /// <summary>
  /// While true in State 5, Update shakes the side camera. Respawn, clear and game over all reset
  /// it to false.
  /// </summary>
  public static bool bombFlag = false;
  private Vector3 respawnSideCameraAngles;

  public Texture2D referenceButton;
  public Texture2D nextButton;
  public Texture2D backButton;
  public Texture2D continueButton;
  public Texture2D pigIcon;
  public Texture2D wolfIcon;
  public Texture2D coinMIcon;
  public Texture2D coinMEmptyIcon;
  public Texture2D coinLIcon;
  public Texture2D coinLEmptyIcon;

  public AudioClip bgmStageDay;
  public AudioClip bgmStageSunset;
  public AudioClip bgmStageNight;
  public AudioClip bgmStart;
  public AudioClip bgmClear;
  public AudioClip bgmGameover;
  public AudioClip seButton;
  public AudioClip seBack;
  public AudioClip seShot;

  /// <summary>
  /// Sets up the stage from Stage: sky, ambient light and looping music, then the grid of prefabs
  /// from the CSV, then counters and camera state. Last, it starts the cannon-particle coroutine.
  /// </summary>
  public void Start () {

    // Stages 1–16 use day settings, 17–24 sunset and 25–32 night. Any other Stage value changes
    // neither the skybox nor the music.
    if(Stage >= 1 && Stage <= 16) {
      RenderSettings.skybox = daySkybox;
      RenderSettings.ambientLight = Color.grey;
      audio.clip = bgmStageDay;
      audio.loop = true;
      audio.Play();
    } else if(Stage >= 17 && Stage <= 24) {
      RenderSettings.skybox = sunsetSkybox;
      RenderSettings.ambientLight = new Color(1.0f,0.5f,0.5f,1.0f);
      audio.clip = bgmStageSunset;
      audio.loop = true;
      audio.Play();
    } else if(Stage >= 25 && Stage <= 32) {
      RenderSettings.skybox = nightSkybox;
      RenderSettings.ambientLight = new Color(0.1f,0.1f,0.6f,1.0f);
      audio.clip = bgmStageNight;
      audio.loop = true;
      audio.Play();
    }

    // Splits the chosen map asset on '\n'. If Stage is outside 1–32, dataLines stays null and the
    // parsing below throws.
    string[] dataLines = null;
    switch(Stage) {
      case 1: dataLines = mapCSV01.text.Split("\n"[0]); break;
      case 2: dataLines = mapCSV02.text.Split("\n"[0]); break;
      case 3: dataLines = mapCSV03.text.Split("\n"[0]); break;
      case 4: dataLines = mapCSV04.text.Split("\n"[0]); break;
      case 5: dataLines = mapCSV05.text.Split("\n"[0]); break;
      case 6: dataLines = mapCSV06.text.Split("\n"[0]); break;
      case 7: dataLines = mapCSV07.text.Split("\n"[0]); break;
      case 8: dataLines = mapCSV08.text.Split("\n"[0]); break;
      case 9: dataLines = mapCSV09.text.Split("\n"[0]); break;
      case 10: dataLines = mapCSV10.text.Split("\n"[0]); break;
      case 11: dataLines = mapCSV11.text.Split("\n"[0]); break;
      case 12: dataLines = mapCSV12.text.Split("\n"[0]); break;
      case 13: dataLines = mapCSV13.text.Split("\n"[0]); break;
      case 14: dataLines = mapCSV14.text.Split("\n"[0]); break;
      case 15: dataLines = mapCSV15.text.Split("\n"[0]); break;
      case 16: dataLines = mapCSV16.text.Split("\n"[0]); break;
      case 17: dataLines = mapCSV17.text.Split("\n"[0]); break;
      case 18: dataLines = mapCSV18.text.Split("\n"[0]); break;
      case 19: dataLines = mapCSV19.text.Split("\n"[0]); break;
      case 20: dataLines = mapCSV20.text.Split("\n"[0]); break;
      case 21: dataLines = mapCSV21.text.Split("\n"[0]); break;
      case 22: dataLines = mapCSV22.text.Split("\n"[0]); break;
      case 23: dataLines = mapCSV23.text.Split("\n"[0]); break;
      case 24: dataLines = mapCSV24.text.Split("\n"[0]); break;
      case 25: dataLines = mapCSV25.text.Split("\n"[0]); break;
      case 26: dataLines = mapCSV26.text.Split("\n"[0]); break;
      case 27: dataLines = mapCSV27.text.Split("\n"[0]); break;
      case 28: dataLines = mapCSV28.text.Split("\n"[0]); break;
      case 29: dataLines = mapCSV29.text.Split("\n"[0]); break;
      case 30: dataLines = mapCSV30.text.Split("\n"[0]); break;
      case 31: dataLines = mapCSV31.text.Split("\n"[0]); break;
      case 32: dataLines = mapCSV32.text.Split("\n"[0]); break;
   }


    int[,] map = new int[mapCols, dataLines.Length];
    for(int i=3; i<dataLines.Length; i++) {
      var dataValues = dataLines[i].Split(","[0]);
      // Lines with fewer than two fields, such as the separators between levels, leave their map
      // row at zero, which means no object is placed.
      if(dataValues.Length > 1) {
        for(int h=0; h<dataValues.Length; h++) map[h, i-3] = int.Parse(dataValues[h]);
      }
    }

    for(int l=0; l<mapLevels; l++) {

      for(int c=0; c<mapRows; c++) {

        for(int r=0; r<mapCols; r++) {

          GameObject genPrefab = null;
          int genPrefabH = 0;

          // Zero means an empty cell. A value above 9 leaves genPrefab null, and Instantiate is
          // then called with null.
          if(map[c, r + (mapRows*l + l)] != 0) {

            switch(map[c, r + (mapRows*l + l)]) {

              case 1: genPrefab = blockPrefab01;  genPrefabH = 0; break;
              case 2: genPrefab = blockPrefab02;  genPrefabH = 0; break;
              case 3: genPrefab = blockPrefab03;  genPrefabH = 0; break;
              case 4: genPrefab = blockPrefab04;  genPrefabH = 0; break;
              case 5: genPrefab = lightPrefab05;  genPrefabH = 0; break;
              case 6: genPrefab = bombPrefab06;   genPrefabH = 0; break;
              case 7: genPrefab = coinPrefab07;   genPrefabH = 0; break;
              // genPrefabH raises trees by 16 and wolves by 2 above their level's floor height.
              case 8: genPrefab = treePrefab08;   genPrefabH = 16; break;
              case 9: genPrefab = walfPrefab09;    genPrefabH = 2; break;

              default: break;

            }

            // Cells are 10 units apart and centred on the grid using integer halves (25/2 = 12).
            // For example, c=0, r=0, l=0 is placed at (-120, 0, 120); z is negated so that later
            // lines lie further along +z… more precisely, each later line lies 10 units further
            // toward −z.
            GameObject genObj = (GameObject)Instantiate(genPrefab,
              new Vector3((c - mapCols/2) * 10, l*10 + genPrefabH, -(r - mapRows/2) * 10),
              transform.rotation);

            genObj.transform.parent = stageCenter.transform;

            // Each wolf gets one of four idle animations and one of four facings (0, 90, 180 or
            // 270 degrees about y). Both are chosen independently with Random.Range, whose upper
            // bound 4 is excluded.
            if(genPrefab == walfPrefab09) {

              int animationNo = Random.Range(0, 4);
              if(animationNo == 0) genObj.animation.Play("wolf_kurukuru");
              else if(animationNo == 1) genObj.animation.Play("wolf_kyorokyoro_001");
              else if (animationNo == 2) genObj.animation.Play("wolf_normal_");
              else if (animationNo == 3) genObj.animation.Play("wolf_sita_miru");

              int directionNo = Random.Range(0, 4);
              if(directionNo == 0) { 
                Vector3 rot = genObj.transform.eulerAngles;
                rot.y = 0;
                genObj.transform.eulerAngles = rot;
              } else if(directionNo == 1) { 
                Vector3 rot = genObj.transform.eulerAngles;
                rot.y = 90;
                genObj.transform.eulerAngles = rot;
              } else if(directionNo == 2) { 
                Vector3 rot = genObj.transform.eulerAngles;
                rot.y = 180;
                genObj.transform.eulerAngles = rot;
              } else if(directionNo == 3) { 
                Vector3 rot = genObj.transform.eulerAngles;
                rot.y = 270;
                genObj.transform.eulerAngles = rot;
              }
            }
          }
        }
      }
    }

    // Per-stage counters are reset here. High values come from PlayerPrefs, where a key that does
    // not exist reads as 0.
    State = 0;

    // The keys carry the stage number, so stage 5 reads "highScore5" and "highCoin5".
    highStage = PlayerPrefs.GetInt("highStage");
    Score = 0;
    highScore = PlayerPrefs.GetInt("highScore" + Stage);
    Coin = 0;
    highCoin = PlayerPrefs.GetInt("highCoin" + Stage);
    playerCount = int.Parse(dataLines[1]);

    // Counts every object tagged "Enemy" that exists at this point, including wolves just
    // instantiated if their prefab has that tag. The clear check in Update fires when this count
    // reaches 0.
    enemyCount = GameObject.FindGameObjectsWithTag("Enemy").Length;

    stageName = dataLines[0];

    // Saved so that the shake in State 5 can jitter around these angles and be reset to them
    // afterwards.
    respawnSideCameraAngles = sideCamera.transform.localEulerAngles;

    // The intro in Update narrows the field of view from 160 to 60 degrees at 40 degrees per
    // second, which takes 2.5 seconds.
    playerCamera.camera.fieldOfView = 160;

    StartCoroutine(PlayCannonParticle());

    audio.PlayOneShot(bgmStart);

  }

  /// <summary>
  /// Runs the per-frame input and phase logic. After the switch, it checks for a clear or a game
  /// over while neither end state is active.
  /// </summary>
  public void Update () {

    // The Android back key leaves for the Title scene in any State.
    if(Application.platform == RuntimePlatform.Android) {
      if(Input.GetKeyDown(KeyCode.Escape)) {
        audio.PlayOneShot(seBack);
        Application.LoadLevel("Title");
        titleControl.State = 1;
      }
    }

    // Smooths tilt by averaging it with the previous value and then adds the calibration offset.
    // Only mobile (PF 1) updates it, so elsewhere it stays zero.
    if(PF == 1) motionSensor = (motionSensor + Input.acceleration) / 2 + msCalibration;

    // The shadow object follows the player's world position every frame.
    playerShadow.transform.position = player.transform.position;

    // Only States 0, 2, 3, 4, 5, 6 and 99 have per-frame work here. States 1 and 98 are moved on
    // by buttons in OnGUI.
    switch(State) {

      case 0:
      // When the zoom ends, stage 1 on mobile first shows the hint button (State 1); every other
      // case goes straight to aiming.
      if(playerCamera.camera.fieldOfView <= 60) {
        if(PF == 1 && Stage == 1)        State = 1;
        else                             State = 2;
      } else {
        playerCamera.camera.fieldOfView -= 40 * Time.deltaTime;
      }
      break;

      // Aiming: up and down tilt the pig and the barrel together, left and right turn the base. PC
      // uses arrow keys; mobile uses tilt beyond ±0.1.
      case 2:

      if(PF == 0 && Input.GetKey(KeyCode.UpArrow)) {
        // The limit compares the quaternion's x component, not an angle. Turning stops once it
        // passes ±0.1, which may be overshot by one frame's step.
        if(player.transform.localRotation.x < 0.1f) {
          pigAngle.animation.CrossFade("pig3_angle_up");
          player.transform.Rotate(35 * Time.deltaTime, 0, 0);
          cannonCannon.transform.Rotate(35 * Time.deltaTime, 0, 0);
        } else {
          pigAngle.animation.Stop();
        }
      } else if(PF == 1 && 0.1f < motionSensor.x) {
        if(player.transform.localRotation.x < 0.1f) {
          pigAngle.animation.CrossFade("pig3_angle_up");
          // On mobile the turning speed is proportional to tilt: 100 × motionSensor.x degrees per
          // second.
          player.transform.Rotate(motionSensor.x * 100 * Time.deltaTime, 0, 0);
          cannonCannon.transform.Rotate(motionSensor.x * 100 * Time.deltaTime, 0, 0);
        } else {
          pigAngle.animation.Stop();
        }
      } else if(PF == 0 && Input.GetKey(KeyCode.DownArrow)) {
        if(-0.1f < player.transform.localRotation.x) {
          pigAngle.animation.CrossFade("pig3_angle_down");
          player.transform.Rotate(-35 * Time.deltaTime, 0, 0);
          cannonCannon.transform.Rotate(-35 * Time.deltaTime, 0, 0);
        } else {
          pigAngle.animation.Stop();
        }
      } else if(PF == 1 && motionSensor.x < -0.1f) {
        if(-0.1f < player.transform.localRotation.x) {
          pigAngle.animation.CrossFade("pig3_angle_down");
          player.transform.Rotate(motionSensor.x * 100 * Time.deltaTime, 0, 0);
          cannonCannon.transform.Rotate(motionSensor.x * 100 * Time.deltaTime, 0, 0);
        } else {
          pigAngle.animation.Stop();
        }
      } else {
        pigAngle.animation.Stop();
      }

      // Left and right turn playerCenter around y, which carries the pig and cannon. PC turns at a
      // fixed 35 degrees per second.
      if(PF == 0 && Input.GetKey(KeyCode.LeftArrow)) {
        cannonDodai.animation.Play("cannon_hidari");
        playerCenter.transform.Rotate(0, 35 * Time.deltaTime, 0);
      } else if(PF == 1 && 0.1f < motionSensor.y) {
        cannonDodai.animation.Play("cannon_hidari");
        playerCenter.transform.Rotate(0, motionSensor.y * 100 * Time.deltaTime, 0);
      } else if(PF == 0 && Input.GetKey(KeyCode.RightArrow)) {
        cannonDodai.animation.Play("cannon_migi");
        playerCenter.transform.Rotate(0, -35 * Time.deltaTime, 0);
      } else if(PF == 1 && motionSensor.y < -0.1f) {
        cannonDodai.animation.Play("cannon_migi");
        playerCenter.transform.Rotate(0, motionSensor.y * 100 * Time.deltaTime, 0);
      } else {
        cannonDodai.animation.Stop();
      }

      // Touch y is measured from the bottom of the screen and scaled to the 640-unit design
      // height. Only touches below 480 fire, which leaves the top 160 units free for the GUI
      // buttons drawn at y 10 and 100.
      if(Input.GetButtonDown("Jump") || (0 < Input.touchCount && Input.GetTouch(0).phase == TouchPhase.Began && Input.GetTouch(0).position.y * baseH/Screen.height < 480)) {
        State = 3;
        audio.PlayOneShot(seShot);
        respawnPlayerPosition = player.transform.localPosition;
        respawnPlayerRotation = player.transform.localRotation;
        player.rigidbody.isKinematic = false;
        // The upward impulse grows as the quaternion x becomes more negative. For example, x =
        // -0.1 gives 250 + 250·0.6 = 400. The horizontal part is the forward direction times 500.
        player.rigidbody.AddForce(new Vector3(
          player.transform.forward.x * 500, 
          250 + 250 * ((-player.transform.localRotation.x)*6),
          player.transform.forward.z * 500), ForceMode.Impulse);
        player.animation.Play("pig1_naka_tobi");
        playerParticle.particleEmitter.emit = true;
        {
          // The cannon is made fully opaque during a shot. State 6 sets it back to half
          // transparency.
          var cannonColor = cannonCannon.renderer.material.color;
          cannonColor.a = 1;
          cannonCannon.renderer.material.color = cannonColor;
        }
      }
      break;

      // During flight, left and right slide the pig sideways at 10 units per second and roll the
      // camera 5 degrees per second. These checks read keys and tilt on every platform.
      case 3:
      if(Input.GetKey(KeyCode.LeftArrow) || 0.1f < motionSensor.y) {
        player.animation.CrossFade("pig1_migi_tobi");
        player.transform.Translate(-10 * Time.deltaTime, 0, 0);
        playerCamera.transform.Rotate(0, 0, -5 * Time.deltaTime);
      } else if(Input.GetKey(KeyCode.RightArrow) || motionSensor.y < -0.1f) {
        player.animation.CrossFade("pig1_hidari_tobi");
        player.transform.Translate(10 * Time.deltaTime, 0, 0);
        playerCamera.transform.Rotate(0, 0, 5 * Time.deltaTime);
      } else {
        player.animation.CrossFade("pig1_naka_tobi");
      }
      break;

      // Switches to the side camera once and goes on to State 5 in the same frame.
      case 4:
      playerParticle.particleEmitter.emit = false;
      sideCamera.camera.enabled = true;
      playerCamera.camera.enabled = false;
      State = 5;
      break;

      // With bombFlag set, each frame picks random angles within ±1 degree of the saved
      // side-camera angles.
      case 5:
      if(bombFlag == true) {
        sideCamera.transform.localEulerAngles = new Vector3(
          Random.Range(respawnSideCameraAngles.x - 1, respawnSideCameraAngles.x + 1), 
          Random.Range(respawnSideCameraAngles.y - 1, respawnSideCameraAngles.y + 1),
          0);
      }
      break;

      // Respawn: uses up one pig, puts the pig back at the pose saved when it was fired, restores
      // the player camera and returns to aiming.
      case 6:
      playerCount--;
      State = 2;
      player.rigidbody.isKinematic = true;
      player.transform.localPosition = respawnPlayerPosition;
      player.transform.localRotation = respawnPlayerRotation;
      player.animation.Play("pig1_naka_tobi");
      {
        // Half alpha marks the cannon as idle. The launch code sets it to 1.
        var cannonColor = cannonCannon.renderer.material.color;
        cannonColor.a = 0.5f;
        cannonCannon.renderer.material.color = cannonColor;
      }
      playerCamera.transform.localRotation = Quaternion.identity;
      playerCamera.camera.enabled = true;
      sideCamera.camera.enabled = false;
      bombFlag = false;
      sideCamera.transform.localEulerAngles = respawnSideCameraAngles;
      break;

      // Game over: the sky camera moves back along its local z at 25 units per second and rolls,
      // until its world y reaches 800. Then the Title scene loads.
      case 99:
      if(skyCamera.transform.position.y < 800) {
        skyCamera.transform.Translate(0, 0, -25 * Time.deltaTime);
        skyCamera.transform.Rotate(0, 0, 10 * Time.deltaTime);
      } else {
        Application.LoadLevel("Title");
        titleControl.State = 0;
      }
      break;

    }

    // Clear takes priority over game over: if the last enemy and the last pig go in the same
    // frame, the stage counts as cleared.
    if(State != 98 && State != 99) {

      if(enemyCount <= 0 && State != 99) {

        State = 98;
        // Each remaining pig is worth 1000. For example, 3 pigs add 3000 and show "1000*3".
        Score += playerCount * 1000;
        messageStr = "1000*" + playerCount;
        // Runs before the camera switch below, so the bonus text is placed using whichever camera
        // was active at the clear.
        DrawMessage(player);
        sideCamera.camera.enabled = true;
        playerCamera.camera.enabled = false;
        skyCamera.camera.enabled = false;
        bombFlag = false;
        sideCamera.transform.localEulerAngles = respawnSideCameraAngles;
        audio.clip = bgmClear;
        audio.loop = false;
        audio.Play();

      } else if(playerCount <= 0 && State != 98) {

        State = 99;
        skyCamera.camera.enabled = true;
        playerCamera.camera.enabled = false;
        sideCamera.camera.enabled = false;
        bombFlag = false;
        sideCamera.transform.localEulerAngles = respawnSideCameraAngles;
        audio.clip = bgmGameover;
        audio.loop = false;
        audio.Play();

      }

    }

  }

  /// <summary>
  /// Draws the screen for each State, the always-present back button, and the score, coin, wolf and
  /// pig counters. Its buttons change State or load scenes.
  /// </summary>
  public void OnGUI () {

    // Scales every GUI rectangle from the 960×640 design to the screen. For example, 1920×1280
    // gives a scale of 2.
    GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(Screen.width / baseW, Screen.height / baseH, 1));

    switch(State) {

      // The title is drawn twice, offset by 2 units, in two styles. The fade overlay lightens by
      // 0.2 × deltaTime on each OnGUI call, and OnGUI can run more than once per frame.
      case 0:
      GUI.Label(new Rect(2, 2, baseW, baseH), "STAGE " + Stage + "\n\n- " + stageName + " -", labelStyleS);
      GUI.Label(new Rect(0, 0, baseW, baseH), "STAGE " + Stage + "\n\n- " + stageName + " -", labelStyle);
      // The colour alpha is set back to 1 after drawing, so later GUI elements are not drawn
      // faded.
      if(fadeinoutAlpha > 0) {
        fadeinoutAlpha += -0.20f * Time.deltaTime;
        float alpha = Mathf.Clamp01(fadeinoutAlpha);
        {
          var guiColor = GUI.color;
          guiColor.a = alpha;
          GUI.color = guiColor;
        }
        GUI.DrawTexture(new Rect(0, 0, baseW, baseH), fadeinoutImage);
        {
          var guiColor = GUI.color;
          guiColor.a = 1.0f;
          GUI.color = guiColor;
        }
      }
      break;

      // Mobile stage 1 only: the hint image is a button, and tapping it starts aiming.
      case 1:
      if(GUI.Button(new Rect(214, 160, referenceButton.width, referenceButton.height), referenceButton, labelStyle)) {
        audio.PlayOneShot(seButton);
        State = 2;
      }
      break;

      // The clear screen darkens everything at half alpha, then darkens a middle band again. It
      // shows up to three large coin slots, filled for each coin collected.
      case 98:
      {
        {
          var guiColor = GUI.color;
          guiColor.a = 0.5f;
          GUI.color = guiColor;
        }
        GUI.DrawTexture(new Rect(0, 0, baseW, baseH), fadeinoutImage);
        {
          var guiColor = GUI.color;
          guiColor.a = 0.5f;
          GUI.color = guiColor;
        }
        GUI.DrawTexture(new Rect(0, 160, baseW, 320), fadeinoutImage);
        {
          var guiColor = GUI.color;
          guiColor.a = 1.0f;
          GUI.color = guiColor;
        }
      }
      GUI.Label(new Rect(0, 220, baseW, 28), "STAGE CLEARED!", labelStyle);
      for(int i=0; i<3; i++) {

        if(i < Coin) GUI.DrawTexture(new Rect(340 + i*100, 300, coinLIcon.width, coinLIcon.height), coinLIcon);
        else GUI.DrawTexture(new Rect(340 + i*100, 300, coinLEmptyIcon.width, coinLEmptyIcon.height), coinLEmptyIcon);

      }
      // This button replays the same stage without saving high values; only the next-stage button
      // writes PlayerPrefs.
      if(GUI.Button(new Rect(380, 440, continueButton.width, continueButton.height), continueButton, labelStyle)) {
        audio.PlayOneShot(seButton);
        Application.LoadLevel("Stage");
      }
      // Saves the score and coin bests for the current stage before Stage is raised, so the keys
      // use the stage just cleared.
      if(GUI.Button(new Rect(500, 440, nextButton.width, nextButton.height), nextButton, labelStyle)) {
        audio.PlayOneShot(seButton);
        if(Score > highScore) {
          highScore = Score;
          PlayerPrefs.SetInt("highScore" + Stage, highScore);
        }
        if(Coin > highCoin) {
          highCoin = Coin;
          PlayerPrefs.SetInt("highCoin" + Stage, Coin);
        }
        // highStage records the stage number after the one cleared. Stages 17, 25 and 33+ go to
        // the Title scene with titleControl.State 3, 4 or 5; the others reload "Stage".
        Stage++;
        if(Stage > highStage) PlayerPrefs.SetInt("highStage", Stage );
        if(Stage == 17) {
          Application.LoadLevel("Title");
          titleControl.State = 3;
        } else if(Stage == 25) {
          Application.LoadLevel("Title");
          titleControl.State = 4;
        } else if(Stage >= 33) {
          Application.LoadLevel("Title");
          titleControl.State = 5;
        } else {
          Application.LoadLevel("Stage");
        }
      }
      break;

      // Game over screen. The fade overlay darkens once the sky camera is above 650, starting from
      // whatever alpha the intro left.
      case 99:
      if(skyCamera.transform.position.y > 650) {
        fadeinoutAlpha += 0.1f * Time.deltaTime;
        float alpha = Mathf.Clamp01(fadeinoutAlpha);
        {
          var guiColor = GUI.color;
          guiColor.a = alpha;
          GUI.color = guiColor;
        }
        GUI.DrawTexture(new Rect(0, 0, baseW, baseH), fadeinoutImage);
        {
          var guiColor = GUI.color;
          guiColor.a = 1.0f;
          GUI.color = guiColor;
        }
      }
      GUI.Label(new Rect(2, 2, baseW, baseH), "GAME OVER", labelStyleS);
      GUI.Label(new Rect(0, 0, baseW, baseH), "GAME OVER", labelStyle);
      if(GUI.Button(new Rect(440, 440, continueButton.width, continueButton.height), continueButton, labelStyle)) {
        audio.PlayOneShot(seButton);
        Application.LoadLevel("Stage");
      }
		  break;

    }

    // Drawn in every State. It leaves for the Title scene.
    if(GUI.Button(new Rect(870, 10, backButton.width, backButton.height), backButton, labelStyle)) {
      audio.PlayOneShot(seBack);
      Application.LoadLevel("Title");
      titleControl.State = 1;
    }

    // The retry button is shown only from aiming through respawn.
    if(2 <= State && State <= 6) {
      if(GUI.Button(new Rect(870, 100, continueButton.width, continueButton.height), continueButton, labelStyle)) {
        audio.PlayOneShot(seBack);
        Application.LoadLevel("Stage");
      }
    }

    // Pads to 8 digits by taking the last 8 characters. For example, 1234 becomes "000000001234",
    // and Substring(4, 8) gives "00001234".
    string scoreStr = ("00000000" + Score).Substring(("00000000" + Score).Length - 8, 8);
    string highScoreStr;
    if(Score > highScore) highScoreStr = ("00000000" + Score).Substring(("00000000" + Score).Length - 8, 8);
    else highScoreStr = ("00000000" + highScore).Substring(("00000000" + highScore).Length - 8, 8);
    GUI.Label(new Rect(2, 12, 830, 28), "SCORE " + scoreStr +
      "  HIGH-SCORE " + highScoreStr, labelStyleS);
    GUI.Label(new Rect(0, 10, 830, 28), "SCORE " + scoreStr +
      "  HIGH-SCORE " + highScoreStr, labelStyle);

    // Small coin slots: slot i is filled when i < Coin, so there are always three slots.
    for(int i=0; i<3; i++) {
      if(i < Coin) GUI.DrawTexture(new Rect(10 + i*32, 40, coinMIcon.width, coinMIcon.height), coinMIcon);
      else GUI.DrawTexture(new Rect(10 + i*32, 40, coinMEmptyIcon.width, coinMEmptyIcon.height), coinMEmptyIcon);
    }

    // Wolf and pig icons stack upward from y 582 in steps of 48, one for each remaining enemy or
    // pig.
    for(int e=0; e<enemyCount; e++) {
      GUI.DrawTexture(new Rect(10, 582 - e*48, wolfIcon.width, wolfIcon.height), wolfIcon);
    }

    for(int p=0; p<playerCount; p++) {
      GUI.DrawTexture(new Rect(902, 582 - p*48, pigIcon.width, pigIcon.height), pigIcon);
    }

  }

  /// <summary>
  /// Runs for the life of the component, checking State every 3 seconds.
  /// </summary>
  public IEnumerator PlayCannonParticle () {

    while(true) {
      // While aiming, fires a cannon-particle object with the same impulse formula as the launch
      // in Update. It waits 3 seconds and destroys it before the next check.
      if(State == 2) {
        GameObject genObj = (GameObject)Instantiate(cannonParticle,
          player.transform.position, player.transform.rotation);
        genObj.rigidbody.AddForce(new Vector3(
          player.transform.forward.x * 500, 
          250 + 250 * ((-player.transform.localRotation.x)*6),
          player.transform.forward.z * 500), ForceMode.Impulse);
        // The destroy happens after the wait, even if State has changed by then.
        yield return new WaitForSeconds(3);
        Destroy (genObj);

      } else {
        yield return new WaitForSeconds(3);
      }

    }

  }

    /// <summary>
    /// Creates a GUIText object showing messageStr one unit above the given object. Its position is
    /// in viewport coordinates from the first enabled camera, checked in the order player, side,
    /// sky.
    /// </summary>
    public void DrawMessage (GameObject go) {

    GameObject genObj = (GameObject)Instantiate(messagePrefab,
      transform.position, transform.rotation);
    genObj.guiText.text = messageStr;

    // If none of the three cameras is enabled, the text stays at this object's transform position.
    if(playerCamera.camera.enabled) {
      
      //TPSCamera表示時の得点表示処理
      genObj.transform.position = playerCamera.WorldToViewportPoint(go.transform.position + Vector3.up);
    } else if(sideCamera.camera.enabled) {
      
      //サイドカメラ表示時の得点表示処理
      genObj.transform.position = sideCamera.WorldToViewportPoint(go.transform.position + Vector3.up);
    } else if(skyCamera.camera.enabled) {

      //天空カメラ表示時の得点表示処理
      genObj.transform.position = skyCamera.WorldToViewportPoint(go.transform.position + Vector3.up);
    }

  }

}
