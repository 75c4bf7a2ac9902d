/*
 * Runs a visual novel script one line per button press and restores its state across scene loads.
 * Start loads the script and asset lists, then resumes from PlayerPrefs flags through Initialize
 * or returnMenu. Update advances currentLine and calls readNextLine, which runs command lines
 * (backgrounds, music, sounds, portraits, mini scenes, combat, routes) and displays dialogue
 * lines. fadeEffect runs every frame and animates the alpha values those handlers reset. Most
 * handlers also write PlayerPrefs keys that Initialize reads back, so the scene can be rebuilt
 * after leaving it.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// The Inspector-assigned GameObjects, renderers and GUITexts must be set, and objects named
/// NameBox, NameLabel, Sounds and CombatStateManager must exist. The code dereferences them without
/// checks.
/// </summary>
public class Textarea : MonoBehaviour
{
    /// <summary>
    /// Index into all_lines of the line being handled. It is -1 before the first line, so the first
    /// press moves it to 0.
    /// </summary>
    public int currentLine;
    public GameObject background;
    private MainSoundEffectsHelper sfx;
    private GameObject sounds;
    public TextAsset main_script;
    public GameObject scriptBG;
    public GameObject continueBtn;
    public GameObject miniSceneInstance;
    public GameObject screenBloodEffect;
    public GameObject screenSparkEffect;
    public GameObject menu_main;
    public GameObject menu_battle;
    public GameObject menu_inGame;
    public GameObject menu_routes;
    public GameObject choice1Text;
    public GameObject choice2Text;
    public GameObject choice3Text;
    public GameObject SeqNum;
    public GameObject menuCh1;
    public GameObject menuCh2;
    public GameObject menuCh3;
    /// <summary>
    /// Update advances lines only while this and canRead are both true. The background fade in
    /// fadeEffect also requires it.
    /// </summary>
    public bool gameStart = false;

    /// <summary>
    /// Filled at runtime by readText and serialized so the loaded lines show in the Inspector.
    /// </summary>
    [SerializeField]
    private string[] all_lines;
    [SerializeField]
    private string[] chars;
    /// <summary>
    /// Built by map from chars. Each entry is a chars entry plus "-sm", and the entry that trim
    /// left null is dropped.
    /// </summary>
    [SerializeField]
    private string[] charsLg;
    [SerializeField]
    private string[] bgs;
    [SerializeField]
    private string[] sfxs;
    [SerializeField]
    private string[] musics;

    /// <summary>
    /// Chooses the red or white tint that fadeEffect applies to the background.
    /// </summary>
    private bool redScreen;

    /// <summary>
    /// Fade-in progress values. A handler sets one to 0, and fadeEffect raises it each frame until
    /// it passes 1.
    /// </summary>
    public float bgAlpha;
    public float imgAlpha;
    public float imgSmAlpha;
    public float txtAlpha;
    public float fadeSpeed = 3.5f;
    /// <summary>
    /// Fade-out of all portraits. Text_None sets it to 1, fadeEffect lowers it, and -1 means no
    /// fade-out is running.
    /// </summary>
    public float fadeOut;
    public bool faded = false;

    public float battleReadTimer;
    public bool isBattleScene = false;
    /// <summary>
    /// Cleared while a battle menu or the backlog is open, so key presses cannot move the script
    /// on.
    /// </summary>
    public bool canRead = true;

    private SpriteRenderer bg;
    public SpriteRenderer char_face;
    public SpriteRenderer char_body;
    public GUITexture char_mini;
    public bool keepReading = false;
    private GUITexture nameBox;
    private GUIText nameLabel;

    public GUIText BacklogName;
    public GUIText BacklogText;
    public GameObject BacklogBG;
    /// <summary>
    /// While true, readNextLine leaves txtAlpha alone, so new text appears without its fade-in.
    /// </summary>
    private bool BacklogOn = false;
    public GameObject BacklogButton;

    public GameObject ChatButton;

    // Use this for initialization
    void Start()
    {
        // In the "Application" scene nothing runs, so none of the references below are set.
        if (Application.loadedLevelName == "Application")
            return;

        // Are we on the battle scene?
        if (Application.loadedLevelName == "Battle")
            isBattleScene = true;
        else
        {
            isBattleScene = false;
            // Calls to read a text and store it to an array of strings
            readText(main_script);
        }

        // Cached first because Initialize and returnMenu, called further down, write to its sprite
        // and color.
        bg = background.GetComponent<SpriteRenderer>();

        //Character List
        TextAsset charList = Resources.Load<TextAsset>("Images/Characters/CharacterList");
        //Background List
        TextAsset bgList = Resources.Load<TextAsset>("Images/Backgrounds/BackgroundList");
        //Sound List
        TextAsset sndList = Resources.Load<TextAsset>("Sounds/SoundList");
        //Music List
        TextAsset mscList = Resources.Load<TextAsset>("Music/BGMList");

        //Name of character
        this.nameBox = GameObject.Find("NameBox").GetComponent<GUITexture>();
        this.nameLabel = GameObject.Find("NameLabel").GetComponent<GUIText>();

        // "\n"[0] is the newline char. Script lines count as commands only when they equal one of
        // these trimmed list entries.
        this.sfxs = trim(sndList.text.Split("\n"[0]));
        this.musics = trim(mscList.text.Split("\n"[0]));
        this.chars = trim(charList.text.Split("\n"[0]));
        this.bgs = trim(bgList.text.Split("\n"[0]));
        this.charsLg = map(chars);

        // Sets the script text background as invisible
        this.scriptBG.SetActive(false);

        nameBox.gameObject.SetActive(false);

        if (!isBattleScene)
        {
            // The sound helper is only looked up outside battle. Initialize, returnMenu,
            // Handle_SFX and Handle_Music all rely on it.
            sounds = GameObject.Find("Sounds");
            sfx = sounds.GetComponent<MainSoundEffectsHelper>();

            if (PlayerPrefs.GetInt("from_menu") == 1)
            {
                returnMenu();
            }
            else if (PlayerPrefs.GetInt("from_upgrade") == 1)
            {
                Initialize();
                currentLine++;
                readNextLine();
            }
            else if (PlayerPrefs.GetInt("continue") == 1)
            {
                Initialize();
                PlayerPrefs.SetInt("continue", 0);
                currentLine++;
                readNextLine();
            }
            // All three flags are cleared so each one applies to a single scene load.
            PlayerPrefs.SetInt("from_menu", 0);
            PlayerPrefs.SetInt("from_upgrade", 0);
            PlayerPrefs.SetInt("continue", 0);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Lines advance only outside battle, after the game starts and while reading is allowed.
        // fadeEffect below still runs every frame.
        if (!isBattleScene && gameStart && canRead)
        {
            //Updates the script whenever the player hits A or Enter
            if (Input.GetButtonUp("Fire1") || Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
            {
                currentLine++;
                // Saved before reading, so Initialize resumes at the line now shown.
                PlayerPrefs.SetInt("lineNumber", currentLine);
                readNextLine();
            }
        }
        fadeEffect();
    }

    // Initializes the game. Called whenever you return to main menu and call Initialize again
    public void Initialize()
    {
        //if its coming from an upgrade screen
        if (PlayerPrefs.GetInt("from_upgrade") == 1)
        {
            // Returning from an upgrade screen reopens the battle menu and leaves gameStart and
            // canRead untouched. Start then reads the saved line, which re-runs the combat command
            // (see Handle_Combat).
            menu_battle.SetActive(true);
            menu_main.SetActive(false);
            menu_inGame.SetActive(true);
            BacklogButton.SetActive(false);
            ChatButton.SetActive(false);
            PlayerPrefs.SetInt("from_upgrade", 0);
        }
        else
        {
            gameStart = true;
            canRead = true;

            menu_inGame.SetActive(true);
            menu_main.SetActive(false);
            BacklogButton.SetActive(true);

            ChatButton.SetActive(true);

            //Loads the main character
            if (PlayerPrefs.HasKey("LoadChar"))
            {
                // LoadChar holds the trimmed chars entry that Handle_Character saved.
                Texture sm_face = Resources.Load("Images/Characters/" + PlayerPrefs.GetString("LoadChar")) as Texture;
                char_mini.texture = sm_face;
            }

            //Loads the Protagonist with body
            if (PlayerPrefs.HasKey("LoadCharLg"))
            {
                Sprite face = Resources.Load("Images/Characters/" + PlayerPrefs.GetString("LoadCharLg"), typeof(Sprite)) as Sprite;
                // The body sprite is the first character of the saved face plus "body", e.g. "K2"
                // gives "Kbody", the same rule Handle_BigCharacter uses.
                Sprite body = Resources.Load("Images/Characters/" + PlayerPrefs.GetString("LoadCharLg")[0] + "body", typeof(Sprite)) as Sprite;
                char_body.sprite = body;
                char_face.sprite = face;
            }
        }

        // Restores the tint saved by the redScreen command.
        if (PlayerPrefs.GetInt("RedScreen") == 1)
        {
            redScreen = true;
            bg.color = new Vector4(1f, 0.4f, 0.4f, 1f);
        }
        else
        {
            redScreen = false;
            bg.color = new Vector4(1f, 1f, 1f, 1f);
        }

        // The script named by currentScript is loaded if one is saved, otherwise Scripts/main.
        if (PlayerPrefs.HasKey("currentScript"))
            readText(Resources.Load<TextAsset>(PlayerPrefs.GetString("currentScript")));
        else
            readText(Resources.Load<TextAsset>("Scripts/main"));

        if (PlayerPrefs.HasKey("lineNumber"))
            currentLine = PlayerPrefs.GetInt("lineNumber");
        else
            currentLine = -1;

        // Invoke calls the MainSoundEffectsHelper method named by the saved string. It is skipped
        // while that helper's audio is already playing, so running music is not restarted.
        if (PlayerPrefs.HasKey("currentBGM"))
            if (!sfx.audio.isPlaying)
                sfx.Invoke(PlayerPrefs.GetString("currentBGM"), 0);

        if (PlayerPrefs.HasKey("currentBG"))
        {
            Sprite bg = Resources.Load("Images/Backgrounds/" + PlayerPrefs.GetString("currentBG"), typeof(Sprite)) as Sprite;
            this.bg.sprite = bg;
        }

        if (PlayerPrefs.HasKey("MiniScene"))
            miniSceneInstance = (GameObject)Instantiate(Resources.Load("Mini_Scenes/" + PlayerPrefs.GetString("MiniScene")));



        // LineText is the last dialogue line shown, and it is redrawn without re-running the
        // script. "K:Hi" gives speaker code "K" and text "Hi"; text after a second colon is
        // dropped.
        if (PlayerPrefs.GetString("LineText") != string.Empty)
        {
            string line = PlayerPrefs.GetString("LineText");
            scriptBG.SetActive(true);

            if (line.IndexOf(":") != -1)
            {
                string[] split = line.Split(":"[0]);
                Handle_Name(split[0]);
                line = split[1];
            }

            this.guiText.text = line;
        }
        else
            this.guiText.text = string.Empty;

        // Font size follows screen width, e.g. 1920 / 50 = 38 with integer division.
        this.guiText.fontSize = Screen.width / 50;

        // Only a saved line of exactly 0 is read here. Any other value waits for the next press.
        if (currentLine == 0)
        {
            currentLine++;
            readNextLine();
            PlayerPrefs.SetInt("lineNumber", currentLine);
            
        }

    }

    //Skip Battle
    public void Skip_Battle()
    {
        // Restores normal reading and menus in the same way as the non-upgrade branch of
        // Initialize.
        gameStart = true;
        canRead = true;
        menu_inGame.SetActive(true);
        menu_battle.SetActive(false);
        menu_main.SetActive(false);
        BacklogButton.SetActive(true);

        ChatButton.SetActive(true);

        // From a combat line at index c, Handle_Combat and readNextLine leave currentLine at c-2,
        // so this reads line c+2.
        currentLine += 4;
        PlayerPrefs.SetInt("lineNumber", currentLine);
        readNextLine();
    }

    //Returns to the Main Menu
    public void returnMenu()
    {
        // Calls the helper's "fadeout" method by name, then tears the scene down to the main menu
        // state.
        sfx.Invoke("fadeout", 0);

        if (miniSceneInstance)
            Destroy(miniSceneInstance);

        gameStart = false;
        menu_main.SetActive(true);
        menu_inGame.SetActive(false);
        menu_battle.SetActive(false);
        menu_routes.SetActive(false);

        this.scriptBG.SetActive(false);
        nameBox.gameObject.SetActive(false);
        menuCh1.SetActive(false);

        nameLabel.text = string.Empty;

        SeqNum.GetComponent<GUIText>().color = new Vector4(1f, 1f, 1f, 0f);
        SeqNum.SetActive(true);

        BacklogBG.SetActive(false);

        //Loads the background
        Sprite _bg = Resources.Load("Images/Backgrounds/bg_forest", typeof(Sprite)) as Sprite;
        this.bg.sprite = _bg;
        // The forest background is dimmed to half brightness behind the menu.
        this.bg.color = new Vector4(0.5f, 0.5f, 0.5f, 1f);

        char_face.sprite = null;
        char_body.sprite = null;
        char_mini.texture = null;

        this.guiText.text = string.Empty;

        // Find returns a single object, so one object with this name is removed per call.
        Destroy(GameObject.Find("One shot audio"));

    }

    /// <summary>
    /// True for lines that must not be shown as dialogue. Keywords match as substrings, while list
    /// entries, "none" and "exit" must match the trimmed line exactly. readNextLine and
    /// DisplayBacklog use this to filter.
    /// </summary>
    bool IsCommand(string line)
    {
        line = line.Trim();
        if (line.Contains("redScreen")
            || line.Contains("score")
            || line.Contains("combat;")
            || line.Contains("route;")
            || line.Contains("routeEnd")
            || line.Contains("smnone")
            || System.Array.IndexOf(musics, line) != -1
            || System.Array.IndexOf(sfxs, line) != -1
            || System.Array.IndexOf(bgs, line) != -1
            || System.Array.IndexOf(chars, line) != -1
            || System.Array.IndexOf(charsLg, line) != -1
            || line == "none"
            || line == "exit")
            return true;
        return false;
    }

    /// <summary>
    /// Command lines that advance call this method again. One press therefore runs a chain of
    /// commands until it reaches dialogue, a blank line or a command that returns.
    /// </summary>
    public void readNextLine()
    {
        string[] lines = all_lines;
        // currentLine must lie inside all_lines, otherwise indexing throws.
        string line = lines[currentLine].Trim();

        // The text box and name are hidden first. Only the dialogue tail at the end shows them
        // again.
        scriptBG.SetActive(false);

        
        nameBox.gameObject.SetActive(false);

        nameLabel.text = string.Empty;

        //is line blank?
        if (line == string.Empty)
        {
            // A blank line clears the screen and stops without advancing, so the next press moves
            // past it.
            Text_None();
            return;
        }

        //is line none?
        else if (line == "none")
        {
            // "none" fades out the portraits and clears text, then continues with the next line in
            // the same press.
            Text_None();
            currentLine++;
            readNextLine();
        }

        //is line mininone?
        else if (line == "mininone")
        {
            MiniScene_None();
            currentLine++;
            readNextLine();
        }

        //is line smnone?
        else if (line == "smnone")
        {
            Sm_None();
            currentLine++;
            readNextLine();
        }
        //is line exit?
        else if (line == "exit")
        {
            Text_None();
            // "exit" hides the small portrait and stops at this line. The next press moves past
            // it.
            char_mini.gameObject.SetActive(false);
            keepReading = false;
            return;
        }

        //if this is redScreen
        else if (line.Contains("redScreen"))
        {
            // Toggles the tint and saves the flag. The new color is applied by fadeEffect only
            // while a background fade runs, or by Initialize.
            redScreen = !redScreen;
            if (redScreen)
                PlayerPrefs.SetInt("RedScreen", 1);
            else
                PlayerPrefs.SetInt("RedScreen", 0);
            currentLine++;
            readNextLine();
        }

        //indicates battle
        else if (line.Contains("combat;"))
        {
            Handle_Combat(line);
            // Handle_Combat already stepped back one, so the combat line c leaves currentLine at
            // c-2.
            currentLine--;
            return;
        }

        else if (line.Contains("route;"))
        {
            Handle_Route(line);
            // Handle_Route saved this line as lineNumberMain before the step back, so
            // Handle_RouteEnd restores the route line itself.
            currentLine--;
            return;
        }

        else if (line.Contains("routeEnd"))
        {
            // Swaps in the main script without reading a line. The next press reads the line after
            // the saved route line.
            Handle_RouteEnd();
            return;
        }
        else if (line.Contains("MS_"))
        {
            //Instantiate mini scene
            Handle_MiniScene(line);
            // Any line containing "MS_" is used whole as the mini scene prefab name.
            currentLine++;
            readNextLine();
        }

        else if (System.Array.IndexOf(sfxs, line) != -1)
        {
            // A sound entry doesn't advance currentLine, so the tail below reads the same sound
            // line again. IsCommand hides it, and the player must press again to go on.
            Handle_SFX(line);
            Text_None();
            return;
        }


        else if (System.Array.IndexOf(bgs, line) != -1)
        {
            Handle_Background(line);
            Text_None();
            currentLine++;
            readNextLine();
        }

        else if (System.Array.IndexOf(musics, line) != -1)
        {
            Handle_Music(line);
            currentLine++;
            readNextLine();
        }

        else if (System.Array.IndexOf(chars, line) != -1)
        {
            // A portrait fade-out started by Text_None or still running is cancelled, and the
            // images are cleared, so the new portrait is not faded out with the old ones.
            if (fadeOut >= 0)
            {
                this.char_face.sprite = null;
                this.char_body.sprite = null;
                this.char_mini.texture = null;
                fadeOut = -1;
            }
            Handle_Character(line);
            // There is no recursion here. The tail below displays the next line together with the
            // new portrait.
            currentLine++;
        }

        else if (System.Array.IndexOf(charsLg, line) != -1)
        {
            if (fadeOut >= 0)
            {
                this.char_face.sprite = null;
                this.char_body.sprite = null;
                this.char_mini.texture = null;
                fadeOut = -1;
            }
            Handle_BigCharacter(line);
            currentLine++;
        }

        // Dialogue tail. It also runs in each caller after a recursive call returns, and it reads
        // whatever line currentLine then points at.
        line = lines[currentLine].Trim();
        bool hasName = false;

        // "K:Hello" sends "K" to Handle_Name and shows "Hello". Without a colon the text color
        // returns to white.
        if (line.IndexOf(":") != -1)
        {
            if (!isBattleScene)
                PlayerPrefs.SetString("LineText", line);
            string[] split = line.Split(":"[0]);
            Handle_Name(split[0]);
            line = split[1];
            hasName = true;
        }
        else
            this.guiText.color = Color.white;

        if (!IsCommand(line))
        {
            // Restarting txtAlpha at 0 fades the new text in, unless the backlog is open.
            if (!BacklogOn)
                txtAlpha = 0f;
            scriptBG.SetActive(true);

            this.guiText.text = line;
            // Lines with a speaker were already saved whole with their prefix above. Both cases
            // are skipped in battle.
            if (!hasName && !isBattleScene)
                PlayerPrefs.SetString("LineText", line);

        }

    }

    void Handle_MiniScene(string line)
    {
        // The prefab is loaded from Resources by the line text. Saving it lets Initialize recreate
        // the scene after a reload.
        miniSceneInstance = (GameObject)Instantiate(Resources.Load("Mini_Scenes/" + line));
        PlayerPrefs.SetString("MiniScene", line);
    }

    void Handle_SFX(string line)
    {
        // Every sound plays, and the name then picks any extra effect. The four names listed get
        // none, knife_kill gets a stronger shake, and the rest get a light shake, some with an
        // overlay.
        sfx.playSound(line);


        if (line == "door"
        || line == "warning"
        || line == "walking2"
        || line == "running1")
        {
            //nothing, don't need shake and splatter
        }

        //THIS SHAKE MUST SUCEED
        else if (line.IndexOf("knife_kill") != -1)
        {
            Camera.main.GetComponent<PerlinShake>().PlayShake(3.5f, 7f, 0.3f);
        }
        else
        {
            if (line.IndexOf("knife_meat") != -1)
            {
                // Random.Range with ints excludes the maximum, so this picks cg_blood1 to
                // cg_blood7.
                int imageNum = Random.Range(1, 8);
                Sprite screenBloodSprite = Resources.Load("Images/Backgrounds/cg_blood" + imageNum, typeof(Sprite)) as Sprite;
                GameObject screenBlood = Instantiate(screenBloodEffect, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
                screenBlood.GetComponent<SpriteRenderer>().sprite = screenBloodSprite;
            }
            else if (line.IndexOf("knife_hit") != -1)
            {
                // Picks cg_spark1 to cg_spark5 and rotates it by a random X angle between -56 and
                // 0 degrees.
                int imageNum = Random.Range(1, 6);
                Sprite screenSparkSprite = Resources.Load("Images/Backgrounds/cg_spark" + imageNum, typeof(Sprite)) as Sprite;
                Quaternion randomRotation = Quaternion.Euler(new Vector3(Random.Range(-56f, 0f), 0, 0));
                GameObject screenSpark = Instantiate(screenSparkEffect, new Vector3(0, 0, 0), randomRotation) as GameObject;
                screenSpark.GetComponent<SpriteRenderer>().sprite = screenSparkSprite;
            }
            Camera.main.GetComponent<PerlinShake>().PlayShake(0.5f, 5f, 0.2f);
        }
    }

    void Handle_Background(string line)
    {
        Sprite background = Resources.Load("Images/Backgrounds/" + line, typeof(Sprite)) as Sprite;
        this.bg.sprite = background;
        // Resetting bgAlpha makes fadeEffect fade the new background in, but only while gameStart
        // is true.
        this.bgAlpha = 0;

        PlayerPrefs.SetString("currentBG", line);
    }

    void Handle_Character(string line)
    {
        Texture sm_face = Resources.Load("Images/Characters/" + line.Trim()) as Texture;
        char_mini.texture = sm_face;

        //Prepare to fade only if this is a new character
        if (PlayerPrefs.GetString("FadeChar") != line[0].ToString())
        {
            imgSmAlpha = 0;
        }
        //Stores character identity to know whether its new or not
        PlayerPrefs.SetString("FadeChar", string.Empty + line[0]);

        // Saved only outside battle, for Initialize to restore.
        if (!isBattleScene)
            PlayerPrefs.SetString("LoadChar", line.Trim());
    }

    void Handle_BigCharacter(string line)
    {
        // Large-portrait lines come from charsLg, so "K2-sm" loses its last three characters and
        // loads face "K2" and body "Kbody".
        Sprite face = Resources.Load("Images/Characters/" + line.Substring(0, line.Length - 3), typeof(Sprite)) as Sprite;
        Sprite body = Resources.Load("Images/Characters/" + line[0] + "body", typeof(Sprite)) as Sprite;
        char_body.sprite = body;
        char_face.sprite = face;

        if (PlayerPrefs.GetString("FadeCharLg") != line[0].ToString())
        {
            imgAlpha = 0;
        }
        PlayerPrefs.SetString("FadeCharLg", string.Empty + line[0]);
        // Saved even in battle, unlike LoadChar.
        PlayerPrefs.SetString("LoadCharLg", line.Substring(0, line.Length - 3));
    }

    void Handle_Music(string line)
    {
        //Stop music and other sound effects immediately
        Destroy(GameObject.Find("One shot audio"));
        // The line names a MainSoundEffectsHelper method, which Invoke calls with no delay.
        sfx.Invoke(line, 0);

        // Every music line except "fadein" is saved as currentBGM for Initialize to replay.
        if (line != "fadein")
        {
            //Back up background music
            PlayerPrefs.SetString("currentBGM", line);
        }
    }

    void Handle_Name(string line)
    {
        nameBox.gameObject.SetActive(true);
        nameLabel.text = GetCharacterName(line);
        nameLabel.color = GetCharacterColor(line);
        // The dialogue text takes the speaker's color as well as the name label.
        this.guiText.color = GetCharacterColor(line);
    }

    void Text_None()
    {
        // Starts the portrait fade-out and deletes the saved portrait keys, so a reload after this
        // shows no portraits.
        fadeOut = 1;
        PlayerPrefs.DeleteKey("FadeChar");
        PlayerPrefs.DeleteKey("LoadChar");
        PlayerPrefs.DeleteKey("FadeCharLg");
        PlayerPrefs.DeleteKey("LoadCharLg");

        this.guiText.text = string.Empty;

        this.scriptBG.SetActive(false);
    }

    void Sm_None()
    {
        // Removes only the small portrait, at once and without a fade.
        PlayerPrefs.DeleteKey("FadeChar");
        PlayerPrefs.DeleteKey("LoadChar");
        char_mini.texture = null;
    }

    void MiniScene_None()
    {
        // The key is deleted so Initialize will not recreate the scene.
        PlayerPrefs.DeleteKey("MiniScene");

        if (miniSceneInstance)
            Destroy(miniSceneInstance);
    }

    string[] map(string[] collection)
    {
        // The result is one shorter than the input, which drops the final piece that trim left
        // null. ["K1","N2",null] gives ["K1-sm","N2-sm"].
        string[] result = new string[collection.Length - 1];
        for (int i = 0; i < collection.Length - 1; i++)
        {
            result[i] = collection[i] + "-sm";
        }
        return result;
    }

    string[] trim(string[] collection)
    {
        string[] result = new string[collection.Length];
        // The last element is never trimmed and stays null. With a trailing newline this is the
        // empty piece after the last "\n". IsCommand won't match a null against a real line.
        for (int i = 0; i < collection.Length - 1; i++)
        {
            result[i] = collection[i].Trim();
        }
        return result;
    }

    public void readText(TextAsset file)
    {
        // Lines keep their surrounding whitespace, such as '\r'. readNextLine, IsCommand and
        // DisplayBacklog trim each line when they use it.
        all_lines = file.text.Split("\n"[0]);
    }

    void fadeEffect()
    {
        // Each fade-in adds deltaTime * fadeSpeed per frame, so at 3.5 it goes from 0 to past 1 in
        // about 0.29 s.
        if (imgAlpha <= 1)
        {
            imgAlpha += Time.deltaTime * fadeSpeed;
            char_face.color = new Vector4(1f, 1f, 1f, imgAlpha);
            char_body.color = new Vector4(1f, 1f, 1f, imgAlpha);
        }
        if (imgSmAlpha <= 1)
        {
            imgSmAlpha += Time.deltaTime * fadeSpeed;
            char_mini.color = new Vector4(char_mini.color.r, char_mini.color.g, char_mini.color.b, imgSmAlpha);
        }
        if (bgAlpha <= 1 && gameStart)
        {
            bgAlpha += Time.deltaTime * fadeSpeed;
            if (redScreen)
                bg.color = new Vector4(1f, 0.4f, 0.4f, bgAlpha);
            else
                bg.color = new Vector4(1f, 1f, 1f, bgAlpha);
        }
        if (txtAlpha <= 1)
        {
            txtAlpha += Time.deltaTime * fadeSpeed;
            guiText.color = new Vector4(guiText.color.r, guiText.color.g, guiText.color.b, txtAlpha);
        }

        // Fade-out runs at twice the speed, about 0.14 s from 1. At 0 or below the images are
        // cleared, and the fade stops on the next frame once the value is negative.
        if (fadeOut >= 0)
        {
            fadeOut -= Time.deltaTime * fadeSpeed * 2;
            char_face.color = new Vector4(1f, 1f, 1f, fadeOut);
            char_body.color = new Vector4(1f, 1f, 1f, fadeOut);
            char_mini.color = new Vector4(char_mini.color.r, char_mini.color.g, char_mini.color.b, fadeOut);

            if (fadeOut <= 0)
            {
                char_face.sprite = null;
                char_body.sprite = null;
                char_mini.texture = null;
            }
        }
    }

    /// <summary>
    /// Turns the speaker code before the colon into a display name. An unknown code is returned
    /// unchanged, so "Z:Hi" shows "Z".
    /// </summary>
    string GetCharacterName(string line)
    {
        //Normal characters
        if (line == "N")
            return "Niv";
        if (line == "K")
            return "Kes";
        if (line == "A")
            return "Aen";
        if (line == "P")
            return "Prim";
        if (line == "Y")
            return "Yno";
        if (line == "E")
            return "Eno";
        if (line == "M")
            return "M.";
        if (line == "I")
            return "Iva";
        if (line == "X")
            return "X.";
        if (line == "C")
            return "C.";
        if (line == "R")
            return "Ren";
        if (line == "D")
            return "Duril";
        if (line == "B")
            return "B.";
        if (line == "?")
            return "Unknown";
        if (line == "T")
            return "T.";

        if (line == "W1")
            return "Wys";
        if (line == "2")
            return "Antarian Guard";
        if (line == "3")
            return "Barian Soldier";

        return line;
    }

    /// <summary>
    /// Codes without an entry here, including some that do have names, get white. "J" has a color
    /// but no name.
    /// </summary>
    Color GetCharacterColor(string line)
    {
        //Normal characters
        if (line == "N")
            return new Color(0.0f, 1.0f, 0.6f);
        if (line == "K")
            return new Color(0.7f, 1.0f, 1.0f);
        if (line == "P")
            return new Color(1.0f, 0.6f, 1.0f);
        if (line == "Y")
            return new Color(0.8f, 0.8f, 0.8f);
        if (line == "E")
            return new Color(0f, 1.0f, 1.0f);
        if (line == "I")
            return new Color(0f, 0.8f, 0.2f);
        if (line == "J")
            return new Color(0f, 1f, 0.6f);
        if (line == "M")
            return Color.white;
        if (line == "X")
            return new Color(1f, 0.8f, 0.6f);
        if (line == "C")
            return new Color(0.6f, 1f, 1f);
        if (line == "R")
            return new Color(1f, 0.5f, 0.5f);
        if (line == "D")
            return new Color(0.85f, 0.85f, 0f);
        if (line == "B")
            return new Color(1f, 0.7f, 1f);
        if (line == "?")
            return new Color(1f, 0.8f, 0.6f);
        if (line == "T")
            return new Color(1f, 0.6f, 0.6f);

        return Color.white;
    }

    //Backlog
    public void DestroyBacklog()
    {
        // Closes the backlog, re-enables reading, removes every object tagged Backlog and moves
        // currentLine back one.
        BacklogBG.SetActive(false);
        canRead = true;
        GameObject[] backLoggers = GameObject.FindGameObjectsWithTag("Backlog");


        currentLine -= 1;

        foreach (GameObject backLogger in backLoggers)
        {
            Destroy(backLogger);
        }
       
        // BacklogOn stays true for 0.1 s, so a line read during that time skips its text fade-in.
        StartCoroutine(DestroyBL());
    }

    IEnumerator DestroyBL()
    {
        yield return new WaitForSeconds(0.1f);
        BacklogOn = false;
    }

    public void DisplayBacklog()
    {

        // Blocks reading and marks the backlog as open, so readNextLine keeps the text alpha.
        BacklogBG.SetActive(true);
        canRead = false;
        BacklogOn = true;
        // Names go in the left column and text in the right. Both start near the top in
        // screen-relative GUIText coordinates.
        float xName = 0.11f;
        float yName = 0.86f;
        float xText = 0.3f;
        float yText = 0.86f;
        // Lists up to the 20 lines before the current one. Negative indices are skipped. Each
        // entry is placed 0.05 screen units lower.
        for (int i = currentLine - 20; i < currentLine; i++)
        {

            // Command lines are skipped, so fewer than 20 entries can appear and the entries are
            // packed with no gaps.
            if (i >= 0 && !IsCommand(all_lines[i]))
            {
                string line = all_lines[i].Trim();
                string nameText = string.Empty;
                string backlogText = string.Empty;
                Color textColor = Color.white;

                if (line.IndexOf(":") != -1)
                {
                    string[] split = line.Split(":"[0]);
                    nameText = GetCharacterName(split[0]);
                    textColor = GetCharacterColor(split[0]);
                    backlogText = split[1];

                }
                else
                {
                    backlogText = line;
                }

                // Each copy is a new object, and DestroyBacklog removes the copies by tag.
                GUIText newName = Instantiate(BacklogName, new Vector3(xName, yName, 6), Quaternion.identity) as GUIText;
                GUIText newText = Instantiate(BacklogText, new Vector3(xText, yText, 6), Quaternion.identity) as GUIText;

                newText.text = backlogText;
                newText.color = textColor;
                newName.text = nameText;
                newName.color = textColor;

                yName -= 0.05f;
                yText -= 0.05f;

            }
        }
    }

    /// <summary>
    /// Expects "combat;map;type;ally,ally;enemy,enemy". The fields are split on ';' and the two
    /// lists on ','.
    /// </summary>
    void Handle_Combat(string combat)
    {
        
        Text_None();

        // Saves c-1 for a combat line at c. After an upgrade, Start adds one and reads line c,
        // which starts the combat again.
        this.currentLine-=1;
        PlayerPrefs.SetInt("lineNumber", currentLine);

        CombatStateManager stateManager = GameObject.Find("CombatStateManager").GetComponent<CombatStateManager>();


        stateManager.gameType = combat.Split(';')[2];

        //Handle allies
        string allies = combat.Split(';')[3];
        string enemies = combat.Split(';')[4];
        stateManager.allies = allies.Split(',');
        stateManager.enemies = enemies.Split(',');
        stateManager.map = combat.Split(';')[1];      
        
        menu_main.SetActive(false);
        menu_battle.SetActive(true);
        menu_inGame.SetActive(true);
        BacklogButton.SetActive(false);
        ChatButton.SetActive(false);
        // Reading stays blocked until Skip_Battle or Initialize sets canRead again.
        canRead = false;
    }

    /// <summary>
    /// Expects "route;number;choice1;choice2", optionally followed by ";choice3". Every button gets
    /// the same route number from the second field.
    /// </summary>
    void Handle_Route(string route)
    {
        PlayerPrefs.SetInt("lineNumberMain", currentLine);

        string[] data = route.Split(';');

        menu_routes.SetActive(true);

        Menu_Route_Btn btn1 = choice1Text.GetComponent<Menu_Route_Btn>();
        Menu_Route_Btn btn2 = choice2Text.GetComponent<Menu_Route_Btn>();
        Menu_Route_Btn btn3 = choice3Text.GetComponent<Menu_Route_Btn>();

        choice1Text.GetComponent<GUIText>().text = data[2];
        choice2Text.GetComponent<GUIText>().text = data[3];

        btn1.routeNumber = int.Parse(data[1]);
        btn2.routeNumber = int.Parse(data[1]);
        btn1.GUIValue.GetComponent<Menu_Route_Btn>().routeNumber = int.Parse(data[1]);
        btn2.GUIValue.GetComponent<Menu_Route_Btn>().routeNumber = int.Parse(data[1]);
        btn1.enableBtn();
        btn2.enableBtn();
        btn3.enableBtn();



        // With a third choice, buttons depend on the saved routea and routeb counts. If both
        // exceed 5, all are enabled. Otherwise the larger count keeps its button and disables the
        // other, a tie keeps both, and the third is disabled. routea 3 and routeb 1 leave only
        // button 1 enabled.
        if (data.Length > 4)
        {
            btn3.GUIValue.gameObject.SetActive(true);
            choice3Text.SetActive(true);
            choice3Text.GetComponent<GUIText>().text = data[4];
            btn3.routeNumber = int.Parse(data[1]);
            btn3.GUIValue.GetComponent<Menu_Route_Btn>().routeNumber = int.Parse(data[1]);

            int limit = 5;

            if (PlayerPrefs.GetInt("routea") > limit && PlayerPrefs.GetInt("routeb") > limit)
            {
                btn1.enableBtn();
                btn2.enableBtn();
                btn3.enableBtn();
            }
            else
            {
                if (PlayerPrefs.GetInt("routea") > PlayerPrefs.GetInt("routeb"))
                {
                    btn2.disableBtn();
                    btn1.enableBtn();
                }
                else if (PlayerPrefs.GetInt("routeb") > PlayerPrefs.GetInt("routea"))
                {
                    btn1.disableBtn();
                    btn2.enableBtn();
                }
                btn3.disableBtn();
            }
        }

        else
        {
            btn3.GUIValue.gameObject.SetActive(false);
            choice3Text.SetActive(false);
        }

    }

    /// <summary>
    /// Returns to Scripts/main at the saved route line and records it as the current script for
    /// Initialize.
    /// </summary>
    void Handle_RouteEnd()
    {
        readText(Resources.Load<TextAsset>("Scripts/main"));
        currentLine = PlayerPrefs.GetInt("lineNumberMain");
        PlayerPrefs.SetString("currentScript", "Scripts/main");
    }

}
