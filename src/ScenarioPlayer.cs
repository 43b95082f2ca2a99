/*
 * Plays a scenario stored as a text resource, one command per line, inside the stage scene. Start
 * loads the scenario named in DataHolder.ScenarioName, and a coroutine then runs lines one at a
 * time forever, waiting on fades, clicks, timers or stage progress as each command requires. A
 * static list read from the "scenarios" resource sets the order of scenarios. Past the last line,
 * the next name is stored and the Stage scene is loaded again. Images shown by commands are kept
 * under tag names so that later lines can hide or replace them.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class ScenarioPlayer : MonoBehaviour
{
    public StageCommonController stageCommonController;
    public EmptyStageController emptyStageController;
    public NormalStageController normalStageController;
    public BossStageController bossStageController;
    public FadePanel fadePanel;
    public ScenarioCharacterPrefabs scenarioCharacterPrefabs;
    public Camera uiCamera;
    public MessageFrame messageFrame;
    public Text mainMessageText;
    public GameObject skipButton;
    public AudioSource[] musics;
    public AudioSource doorSound;

    /// <summary>
    /// LoadStage acts only on Normal and Boss; Empty leaves the current controller as it is.
    /// </summary>
    enum StageType
    {
        Empty = 0,
        Normal,
        Boss,
    }

    /// <summary>
    /// Starts before the first line because PlayScenario increments before reading, so its first
    /// read is index 0.
    /// </summary>
    int playedIndex = -1;
    /// <summary>
    /// Assigned only by LoadStage, so AttackEnabled, MoveEnabled, HoldPlayerShipPosition and the
    /// ready effect need an earlier Load*Stage line.
    /// </summary>
    IStageController stageController;
    /// <summary>
    /// Stays null if LoadScenario finds no asset.
    /// </summary>
    string[] sceneData;

    /// <summary>
    /// Maps each tag from ShowImage to the object created for it; hidden images stay in the map
    /// until replaced.
    /// </summary>
    Dictionary<string, GameObject> tagImages = new Dictionary<string, GameObject>();

    /// <summary>
    /// Set only by the skip button and never cleared in this class, so from then on waits, fades
    /// and message clicks take no time.
    /// </summary>
    bool SkipThisScenario { get; set; }

    /// <summary>
    /// Static, so it survives scene reloads and is read from the resource once, the first time it
    /// is found empty.
    /// </summary>
    static List<string> scenarios = new List<string>();

    /// <summary>
    /// A line is treated as a comment only if its very first character is '#', tested before
    /// trimming; trimming also drops a trailing '\r', and blank lines are skipped.
    /// </summary>
    static void Initialize()
    {
        var scenariosResource = Resources.Load("scenarios") as TextAsset;
        var lines = scenariosResource.text.Split('\n');
        foreach (var line in lines)
        {
            if (line.Length > 0 && line[0] == '#')
            {
                continue;
            }

            string scenario = line.Trim();
            if (!string.IsNullOrEmpty(scenario))
            {
                scenarios.Add(scenario);
            }
        }
    }

    /// <summary>
    /// With the list prologue, stage1: "prologue" gives "stage1", "stage1" gives an empty string as
    /// the last entry, and an unlisted name gives "prologue".
    /// </summary>
    public static string NextScenario(string name)
    {
        if (scenarios.Count <= 0)
        {
            Initialize();
        }
        
        // Checked again because the resource may hold no usable lines even after loading.
        if (scenarios.Count <= 0)
        {
            return string.Empty;
        }

        Debug.Log("current name: " + name);
        for(int index = 0; index < scenarios.Count; index++)
        {
            if (name == scenarios[index])
            {
                int nextIndex = index + 1;
                if (nextIndex >= scenarios.Count)
                {
                    return string.Empty;
                }
                else
                {
                    string nextScenario = scenarios[nextIndex];
                    Debug.Log(nextScenario);
                    return nextScenario;
                }
            }
        }
        return scenarios[0];
    }

    void Start()
    {
        // Lets a debug build start this scene directly without a scenario chosen elsewhere.
        if (Debug.isDebugBuild && string.IsNullOrEmpty(DataHolder.ScenarioName))
        {
            DataHolder.ScenarioName = "prologue";
        }

        if (scenarios.Count <= 0)
        {
            Initialize();
        }

        // Clears the centre text, name and message before the first command can show anything.
        ShowCenterText(string.Empty);
        messageFrame.HideNameFrame();
        messageFrame.Message = string.Empty;
        LoadScenario(DataHolder.ScenarioName);
        StartCoroutine(ProcessScenario());
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Scene.Change(Scene.SceneName.Title);
        }
    }

    public void SkipButtonPressed()
    {
        SkipThisScenario = true;
        HideSkipButton();
    }

    /// <summary>
    /// Each pass runs exactly one line, and waiting commands hold the loop until they finish.
    /// </summary>
    IEnumerator ProcessScenario()
    {
        while (true)
        {
            yield return PlayScenario();
        }
    }

    // シナリオを読み込む
    void LoadScenario(string scenarioName)
    {
        Debug.Log(scenarioName);
        var scenarioAsset = Resources.Load(scenarioName) as TextAsset;
        if (!scenarioAsset)
        {
            return;
        }
        Debug.Log("Load:" + scenarioName);

        // 次のシナリオへ渡せるようにする
        DataHolder.ScenarioName = scenarioName;
        // Lines may keep a trailing '\r'; ParseLine's whitespace split turns it into an empty
        // token, which is then dropped.
        sceneData = scenarioAsset.text.Split('\n');
    }

    // シナリオを1行分進める
    IEnumerator PlayScenario()
    {
        // Past the end, control leaves this scene by loading the next scenario, so nothing after
        // this runs for the old scenario.
        playedIndex++; // 次の行へ
        if (playedIndex >= sceneData.Length)
        {
            PlayNextScenario();
            yield break;
        }
        string line = sceneData[playedIndex];
        if (line.Length > 0 && line[0] == '#')
        {
            yield break;
        }
        List<string> tokens = ParseLine(line);
        // A line of only whitespace yields an empty first token and is skipped like a blank line.
        if (tokens.Count <= 0 || string.IsNullOrEmpty(tokens[0]))
        {
            yield break;
        }

        float seconds = 0;
        // Commands that take an argument read tokens[1] directly, so a missing argument throws
        // instead of using a default.
        switch (tokens[0])
        {
            case "BackToTitle":
                Scene.Change(Scene.SceneName.Title);
                yield break;

            case "LoadNormalStage":
                LoadStage(StageType.Normal, ParseInt(tokens[1]));
                yield break;

            case "LoadBossStage":
                LoadStage(StageType.Boss, ParseInt(tokens[1]));
                yield break;

            case "ShowNormalStageAssets":
                normalStageController.ShowAssets();
                yield break;

            case "ShowBossStageAssets":
                bossStageController.ShowAssets();
                yield break;

            case "HideStageAssets":
                if (normalStageController.isActiveAndEnabled)
                {
                    normalStageController.HideAssets();
                }
                if (bossStageController.isActiveAndEnabled)
                {
                    bossStageController.HideAssets();
                }
                yield break;

            case "AttackEnabled":
                // Any nonzero number enables; only 0 disables.
                stageController.AttackEnabled = (ParseInt(tokens[1]) == 0) ? false : true;
                yield break;

            case "MoveEnabled":
                stageController.MoveEnabled = (ParseInt(tokens[1]) == 0) ? false : true;
                yield break;

            case "HoldPlayerShipPosition":
                stageController.HoldPlayerShipPosition = true;
                yield break;

            case "WaitUntilArriveGoal":
                // The Wait* commands poll once per frame and let no later line run until their
                // condition holds.
                while (!stageCommonController.IsGoaled)
                {
                    yield return null;
                }
                yield break;

            case "WaitUntilBeatAllEnemies":
                while (stageCommonController.LeftEnemyCount > 0)
                {
                    yield return null;
                }
                yield break;

            case "WaitUntilBeatBoss":
                // If the boss controller is not active, the wait ends at once.
                if (bossStageController.isActiveAndEnabled)
                {
                    while (!bossStageController.IsBossDead)
                    {
                        yield return null;
                    }
                }
                yield break;

            case "WaitSeconds":
                if (!SkipThisScenario)
                {
                    yield return new WaitForSeconds(ParseFloat(tokens[1]));
                }
                yield break;

            case "PlayReadyGoEffect":
                yield return PlayReadyGoEffect(tokens);
                yield break;

            case "PlayGoalEffect":
                yield return PlayGoalEffect();
                yield break;

            case "FadeIn":
                // When skipping, the fade still runs but with zero seconds, so the panel ends in
                // its final state.
                seconds = SkipThisScenario ? 0 : ParseFloat(tokens[1]);
                yield return fadePanel.FadeIn(seconds);
                yield break;

            case "FadeOut":
                seconds = SkipThisScenario ? 0 : ParseFloat(tokens[1]);
                // An optional third token, TogetherMusic, fades all music over the same time; it
                // is started before the panel fade so both run side by side.
                if (tokens.Count >= 3 && tokens[2] == "TogetherMusic")
                {
                    StopMusic(seconds);
                }
                yield return fadePanel.FadeOut(seconds);
                yield break;

            case "ClearAll":            
                HideMessageArea();
                HideSkipButton();
                // An empty token list has no tag, which makes HideImage fade out every tagged
                // image.
                yield return HideImage(new List<string>());
                yield break;

            case "ShowName":
                messageFrame.Name = ParseString(tokens[1]);
                yield break;

            case "HideName":
                messageFrame.HideNameFrame();
                yield break;

            case "ShowCenterText":
                ShowCenterText(ParseString(tokens[1]));
                yield break;

            case "HideCenterText":
                ShowCenterText(string.Empty);
                yield break;

            // An empty message only clears the frame and moves on without waiting for a click.
            case "ShowMessage":
                var message = ParseString(tokens[1]);
                messageFrame.Message = message;
                // キー入力で先に進む
                if (message.Length > 0)
                {
                    messageFrame.WaitingIconVisible = true;
                    yield return WaitingForInput();
                }
                yield break;

            case "HideMessageArea":
                HideMessageArea();
                yield break;

            case "ShowImage":
                yield return ShowImage(tokens);
                yield break;

            case "HideImage":
                yield return HideImage(tokens);
                yield break;

            case "ShowSkipButton":
                ShowSkipButton();
                yield break;

            case "HideSkipButton":
                HideSkipButton();
                yield break;

            case "PlayMusic":
                PlayMusic(tokens);
                yield break;

            case "StopMusic":
                StopMusic();
                yield break;

            case "PlayGameResult":
                // The stage name is optional; without it, DataHolder.StageName keeps its earlier
                // value.
                if (tokens.Count >= 2)
                {
                    DataHolder.StageName = ParseString(tokens[1]);
                }
                Scene.Change(Scene.SceneName.GameResult);
                yield break;

            case "UpdateClearedStageNumber":
                DataHolder.ClearedStageNumber = ParseInt(tokens[1]);
                // Plain break ends the iterator just as yield break does.
                break;

            default:
                // Any unknown command logs the line and its length, which shows stray characters,
                // and returns to the title.
                Error("Unknown tokens: " + line + " (" + line.Length + ")");
                break;
        }
    }

    /// <summary>
    /// Splits on whitespace and then joins quoted runs back into one argument with the quotes kept.
    /// For example, ShowMessage "Hello  there" gives ShowMessage and "Hello there", because
    /// repeated spaces vanish with the empty tokens. If the closing quote never comes, the joined
    /// text is not added at all.
    /// </summary>
    List<string> ParseLine(string line)
    {
        var tokens = line.Split();
        var args = new List<string>();
        // 最初のトークンはコマンドの種類を表す
        args.Add(tokens[0]);

        // 2番目以降のトークンはダブルコーテーションで囲まれている場合があるためパースしなおす
        bool isConnectable = false;
        string connectedToken = string.Empty;
        for (int index = 1; index < tokens.Length; index++)
        {
            var token = tokens[index];
            if (string.IsNullOrEmpty(token))
            {
                continue;
            }

            if (isConnectable)
            {
                connectedToken += (" " + token);
                if (token.Length > 1 && token[token.Length - 1] == '"')
                {
                    args.Add(connectedToken);
                    connectedToken = string.Empty;
                    isConnectable = false;
                }
                continue;
            }

            // A single '"' token is shorter than two characters, so it is added as an ordinary
            // argument.
            if (token.Length > 1 && token[0] == '"')
            {
                if (token[token.Length - 1] == '"')
                {
                    args.Add(token);
                }
                else
                {
                    connectedToken += token;
                    isConnectable = true;
                }
            }
            else
            {
                args.Add(token);
            }
        }

        return args;
    }

    /// <summary>
    /// Logs and then leaves for the title scene, which ends this scenario.
    /// </summary>
    void Error(string message)
    {
        Debug.LogError("Error: " + message);
        Scene.Change(Scene.SceneName.Title);
    }

    /// <summary>
    /// Every leading and trailing quote is removed, not just one pair: "Hi" becomes Hi.
    /// </summary>
    string ParseString(string token)
    {
        // ダブルコーテーションを取り除く
        return token.Trim().Trim('\"');
    }

    int ParseInt(string token)
    {
        // Scenario files write numbers the same way on every locale; unreadable text throws.
        return int.Parse(token, CultureInfo.InvariantCulture);
    }

    float ParseFloat(string token)
    {
        return float.Parse(token, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Waits for a press and then the release, so the next line starts only after the button is let
    /// go.
    /// </summary>
    IEnumerator WaitingForInput()
    {
        // シナリオをスキップ中はマウス入力待機処理をスキップする
        if (SkipThisScenario)
        {
            yield break;
        }

        // クリック開始まで待機
        while (!Input.GetMouseButtonDown(0))
        {
            yield return null;
        }

        // クリック終了まで待機
        while (!Input.GetMouseButtonUp(0))
        {
            yield return null;
        }

        // クリック待ち表示
        messageFrame.WaitingIconVisible = false;
    }

    /// <summary>
    /// Static so it can run without an instance; it stores the next scenario name and reloads the
    /// Stage scene, which runs that scenario from its first line.
    /// </summary>
    public static void PlayNextScenario()
    {
        PlayScenario(NextScenario(DataHolder.ScenarioName));
    }

    /// <summary>
    /// The stage number is stored before the controller object is activated, and the chosen
    /// controller becomes the target of the later stage commands.
    /// </summary>
    void LoadStage(StageType stageType, int stageNumber)
    {
        DataHolder.StageNumber = stageNumber;
        switch (stageType)
        {
            case StageType.Normal:
                normalStageController.gameObject.SetActive(true);
                stageController = normalStageController;
                break;
            case StageType.Boss:
                bossStageController.gameObject.SetActive(true);
                stageController = bossStageController;
                break;
        }
    }

    /// <summary>
    /// Shows the message for 1.5 s and "GO!" for 0.75 s, 2.25 s in all, then switches movement and
    /// attacks back on through the current stage controller.
    /// </summary>
    IEnumerator PlayReadyGoEffect(List<string> tokens)
    {
        // デフォルトのメッセージを設定
        string message = tokens.Count >= 2 ? ParseString(tokens[1]) : "READY";
        ShowCenterText(message);
        yield return new WaitForSeconds(1.5f);
        ShowCenterText("GO!");
        yield return new WaitForSeconds(0.75f);
        ShowCenterText(string.Empty);

        // 移動と攻撃を再開
        stageController.MoveEnabled = true;
        stageController.AttackEnabled = true;
    }

    IEnumerator PlayGoalEffect()
    {
        // The music fade is started without waiting, so it runs alongside the panel fade-out.
        StopMusic(1.5f);
        yield return fadePanel.FadeOut(Constant.Scene.DefaultFadeSeconds);
        doorSound.Play();
        yield return new WaitForSeconds(Constant.Stage.DoorSoundPlaySeconds);
    }

    // nameに遷移先のシナリオ名を渡す
    static void PlayScenario(string name)
    {
        Debug.Log("ScenarioName: " + name);
        DataHolder.ScenarioName = name;
        Scene.Change(Scene.SceneName.Stage);
    }

    void ShowCenterText(string message)
    {
        mainMessageText.text = message;
    }

    void HideMessageArea()
    {
        messageFrame.Visible = false;
    }

    /// <summary>
    /// Expects ShowImage x y tag name with an optional fade time. The x and y values are scaled by
    /// the world point of the screen's top-right corner, and y is negated so that larger values go
    /// down. With that corner at (8,5), arguments 0.5 0.25 place the image at (4,-1.25).
    /// </summary>
    IEnumerator ShowImage(List<string> tokens)
    {
        // タグ名
        var tag = ParseString(tokens[3]);
        if (tokens.Count < 5)
        {
            yield break;
        }
        if (tokens.Count >= 5)
        {
            // 画面の大きさをワールド座標で得る
            var worldSize = uiCamera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
            // 画像の表示位置
            var worldX =  ParseFloat(tokens[1]) * worldSize.x;
            var worldY = -ParseFloat(tokens[2]) * worldSize.y;
            // 画像名
            var name = ParseString(tokens[4]);

            // フェードインにかかる秒数
            var fadeSeconds = tokens.Count >= 6 ? ParseFloat(tokens[5]) : 0;
            // 指定した位置に画像を生成
            var image = Instantiate(scenarioCharacterPrefabs.Prefab(name), new Vector3(worldX, worldY, 0), Quaternion.identity);
            yield return StartCoroutine(FadeInImage(image.GetComponent<SpriteRenderer>(), fadeSeconds));
            // The tag is registered only after the fade-in has finished; an image shown earlier
            // under the same tag is replaced.
            if (tagImages.ContainsKey(tag))
            {
                Destroy(tagImages[tag]);
            }
            tagImages[tag] = image;
        }
    }

    IEnumerator HideImage(List<string> tokens)
    {
        // 消すタグ名を設定
        var imageTag = tokens.Count >= 2 ? ParseString(tokens[1]) : string.Empty;
        // フェードアウトにかかる秒数
        var fadeOutSeconds = tokens.Count >= 3 ? ParseFloat(tokens[2]) : 0;
        if (string.IsNullOrEmpty(imageTag))
        {
            // タグ無しの場合、表示している全ての画像を消す
            foreach(var tag in tagImages.Keys)
            {
                // All fades run at the same time, and the single wait below lasts one fade's
                // length; an unknown specific tag throws from the dictionary lookup in the helper.
                StartCoroutine(HideImage(tag, fadeOutSeconds));
            }
            yield return new WaitForSeconds(fadeOutSeconds);
        }
        else
        {
            // 指定されたタグの画像を消す
            yield return HideImage(imageTag, fadeOutSeconds);
        }
    }

    // 指定したタグの画像を消す
    private IEnumerator HideImage(string tag, float fadeOutSeconds)
    {
        GameObject image = tagImages[tag];
        yield return StartCoroutine(FadeOutImage(image.GetComponent<SpriteRenderer>(), fadeOutSeconds));
        // The object is only deactivated, not destroyed; a later ShowImage with the same tag
        // destroys it.
        image.SetActive(false);
    }

    /// <summary>
    /// Alpha rises linearly and is set before each frame's wait, so a 0.5 s fade shows 0 first and
    /// about 0.5 at 0.25 s. A zero or negative time skips the loop and jumps to full opacity.
    /// </summary>
    IEnumerator FadeInImage(SpriteRenderer image, float fadeInSeconds)
    {
        float elapsed = 0;
        while (elapsed < fadeInSeconds)
        {
            var alpha = elapsed / fadeInSeconds;
            UpdateImageAlpha(image, alpha);
            yield return null;
            elapsed += Time.deltaTime;
        }
        UpdateImageAlpha(image, 1.0f);
    }

    IEnumerator FadeOutImage(SpriteRenderer image, float fadeOutSeconds)
    {
        float elapsed = 0;
        while (elapsed < fadeOutSeconds)
        {
            // Mirror of the fade-in, from 1 down to 0, finishing at exactly 0.
            var alpha = 1.0f - elapsed / fadeOutSeconds;
            UpdateImageAlpha(image, alpha);
            yield return null;
            elapsed += Time.deltaTime;
        }
        UpdateImageAlpha(image, 0.0f);
    }

    void UpdateImageAlpha(SpriteRenderer image, float alpha)
    {
        // Color is a struct, so it is copied, changed and assigned back for the renderer to see
        // the new alpha.
        var imageColor = image.color;
        imageColor.a = alpha;
        image.color = imageColor;
    }

    void ShowSkipButton()
    {
        skipButton.SetActive(true);
    }

    void HideSkipButton()
    {
        skipButton.SetActive(false);
    }

    // 音楽を再生開始する
    void PlayMusic(List<string> tokens)
    {
        // 再生する音楽の番号
        int musicNumber = ParseInt(tokens[1]);
        // フェードインにかける時間
        float fadeInSeconds = tokens.Count >= 3 ? ParseFloat(tokens[2]) : 0;
        // フェードイン後の音量
        float volume = tokens.Count >= 4 ? ParseFloat(tokens[3]) : 0;
        // 再生開始する音源を得る
        AudioSource music = musics[musicNumber];
        if (fadeInSeconds > 0)
        {
            StartCoroutine(Audio.FadeInMusic(music, fadeInSeconds, volume));
        }
        music.Play();
    }

    // 音楽を停止する
    void StopMusic(float fadeOutSeconds = 0)
    {
        foreach (var music in musics)
        {
            StartCoroutine(Audio.FadeOutMusic(music, fadeOutSeconds));
        }
    }
}
