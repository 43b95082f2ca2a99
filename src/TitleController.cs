/*
 * Runs the title screen: music, a fade-in and an idle sway of the body until the first click. That
 * click plays a launch animation and then shows a menu built from the cleared stage number. The
 * shared state field stops the sway coroutine once launched. Picking a menu button disables the
 * buttons, fades out and hands the chosen scenario to Scene.PlayScenario.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TitleController : MonoBehaviour
{
    public GameObject singleStageButtonPrefab;
    public GameObject mikuBody;
    public GameObject menuComponents; // タイトルアクション実施後に表示するコンポーネント
    public GameObject buttonsPanel;
    public Text launchText;
    public Text versionText;
    public GameObject touchMessage;
    public FadePanel fadePanel;
    public AudioSource music;
    public AudioSource decideSound;
    public AudioSource explosionSound;

    enum State
    {
        BeforeLaunch,
        Launched,
    }

    /// <summary>
    /// Defaults to BeforeLaunch, the first enum member, so the title waits for a click.
    /// </summary>
    State state;

    bool MenuVisible
    {
        set
        {
            menuComponents.SetActive(value);
        }
    }

    /// <summary>
    /// Vertical gap between buttons; the nth button placed sits 60 × n units below the first.
    /// </summary>
    const float ButtonIntervalY = 60;
    /// <summary>
    /// Counts real and empty buttons alike, so both share one layout sequence.
    /// </summary>
    int placedButtonIndex;
    /// <summary>
    /// Holds only the real buttons, the ones DisableAllButtons acts on.
    /// </summary>
    List<Button> buttons = new List<Button>();

    void Start()
    {
        UpdateVersionText();
        // The menu is built at once but kept hidden until the launch animation finishes.
        PlaceMenu(DataHolder.ClearedStageNumber);
        MenuVisible = false;
        music.Play();
        // The music starts at a quarter of its volume and rises to full over 1.5 s.
        StartCoroutine(Audio.FadeInMusic(music, 1.5f, 0.25f));
        StartCoroutine(fadePanel.FadeIn(Constant.Scene.DefaultFadeSeconds));
        StartCoroutine(DoFidgetingMiku());
    }

    /// <summary>
    /// Sets the velocity every frame: upward at 20 units per second until the body is 6 units above
    /// its start, about 0.3 s, then downward until it is back at or below the start. After a
    /// further 1.75 s the menu appears.
    /// </summary>
    IEnumerator TitleAnimation()
    {
        // タイトルの文言を消す
        launchText.text = string.Empty;
        // 射出音を鳴らす
        explosionSound.Play();

        // 縦の速度
        var body = mikuBody.GetComponent<Rigidbody2D>();
        float velocity = 20;
        float firstY = body.transform.position.y;
        // 6m打ち上げる
        while (body.transform.position.y - firstY < 6)
        {
            body.velocity = new Vector3(0, velocity, 0);
            yield return null;
        }

        // 落下する
        while (body.transform.position.y - firstY > 0)
        {
            body.velocity = new Vector3(0, -velocity, 0);
            yield return null;
        }

        // しばらく待つ
        yield return new WaitForSeconds(1.75f);

        // メニュー部品を表示
        MenuVisible = true;
        touchMessage.SetActive(false);
        yield return null;
    }

	void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }

        switch (state)
        {
            case State.BeforeLaunch:
                // The state change makes the launch start only on the first click; later clicks
                // fall into the empty Launched case.
                if (Input.GetMouseButtonDown(0))
                {
                    StartCoroutine(TitleAnimation());
                    state = State.Launched;
                }
                break;

            case State.Launched:
                break;
        }
    }

    /// <summary>
    /// Waits a random 1.5 to 4.5 s, then sways the body sideways along one sine cycle of ±0.025
    /// units in 24 one-frame steps. It does one cycle when Random.value exceeds 0.75, which is
    /// about a quarter of the time, and two otherwise. It checks the state after every wait and
    /// stops for good once launched.
    /// </summary>
    IEnumerator DoFidgetingMiku()
    {
        var firstPosition = mikuBody.transform.position;
        while (true)
        {
            var waitSeconds = Random.Range(1.5f, 4.5f);
            yield return new WaitForSeconds(waitSeconds);
            if (state != State.BeforeLaunch)
            {
                yield break;
            }

            // 1度左に移動し、1度右に移動する動作の往復
            var loopTimes = (Random.value > 0.75f) ? 1 : 2;
            for (int i = 0; i < loopTimes; i++)
            {
                for (int degree = 0; degree < 360; degree += 15)
                {
                    float x = 0.025f * Mathf.Sin(degree * Mathf.Deg2Rad);
                    mikuBody.transform.position = new Vector3(firstPosition.x + x, firstPosition.y, 0);
                    yield return null;
                    // ユーザーが操作をしたらフィジゲティングを中止する
                    if (state != State.BeforeLaunch)
                    {
                        yield break;
                    }
                }
            }
        }
    }

    void UpdateVersionText()
    {
        versionText.text = "Version " + Application.version;
    }

    /// <summary>
    /// With nothing cleared (a negative number), only a start button is placed. Otherwise stages 1
    /// to min(cleared+1, 4) get buttons, followed by a prologue replay button. For example, cleared
    /// 1 gives stage1, stage2 and prologue, and cleared 3 or more gives five buttons.
    /// </summary>
    void PlaceMenu(int clearedStageNumber)
    {
        // 遊べるステージのボタンを設置
        var availableStages = new List<string>();

        var scenarioButtonNames = new Dictionary<string, string>
        {
            { "prologue", "最初から" },
            { "stage1", "ステージ１" },
            { "stage2", "ステージ２" },
            { "stage3", "ステージ３" },
            { "stage4", "ステージ４" },
            { "tutorial_move", "チュートリアル" }
        };

        const int MaxButtonCount = 5; // 設置可能なボタン数

        int placedButtonCount = 0;
        if (clearedStageNumber < 0)
        {
            // すでにクリアしているステージが無い
            AddButton("prologue", "ゲーム開始");
            placedButtonCount++;
        }
        else
        {
            // プレイ可能なステージの選択メニューを表示			
            var maxPlayableStageNumber = Mathf.Min(clearedStageNumber + 1, 4);
            for (int n = 1; n <= maxPlayableStageNumber; n++)
            {
                availableStages.Add("stage" + n);
            }
            for (int i = 0; i < availableStages.Count; i++)
            {
                var scenarioName = availableStages[i];
                AddButton(scenarioName, scenarioButtonNames[scenarioName]);
                placedButtonCount++;
            }
            // シナリオをリプレイするメニューを最下部に置く
            AddButton("prologue", scenarioButtonNames["prologue"]);
            placedButtonCount++;
        }

        // ダミーのボタンを置いて5つのボタンを1つのグループでレイアウトする
        for (int num = 0; num < MaxButtonCount - placedButtonCount; num++)
        {
            AddEmptyButton();
        }
    }

    /// <summary>
    /// Position depends on the running index, so buttons appear top to bottom in the order they are
    /// added.
    /// </summary>
    void PlaceButton(GameObject button)
    {
        button.transform.localPosition = new Vector3(0, -ButtonIntervalY * placedButtonIndex, 0);
        placedButtonIndex++;
    }

    void AddButton(string scenarioName, string name)
    {
        var buttonObject = Instantiate(singleStageButtonPrefab, buttonsPanel.transform, false);
        var button = buttonObject.GetComponent<Button>();
        buttons.Add(button);
        var menuButton = buttonObject.GetComponent<MenuButton>();
        menuButton.Name = name;
        // The lambda captures this call's scenarioName, so each button carries its own scenario.
        menuButton.button.onClick.AddListener(() => MenuButtonPressed(scenarioName));
        PlaceButton(buttonObject);
    }

    /// <summary>
    /// A padding button: disabled, with no listener, and left out of the buttons list.
    /// </summary>
    void AddEmptyButton()
    {
        var buttonObject = Instantiate(singleStageButtonPrefab, buttonsPanel.transform, false);
        var menuButton = buttonObject.GetComponent<MenuButton>();
        menuButton.Enabled = false;
        PlaceButton(buttonObject);
    }
    
    // メニューのボタンが押されたら
    void MenuButtonPressed(string name)
    {
        DisableAllButtons();

        // BGM停止
        StartCoroutine(Audio.FadeOutMusic(music, 0.5f));

        // シーン遷移
        StartCoroutine(ChangeScene(name));
    }

    /// <summary>
    /// Turning off the Button component stops it reacting, so a second choice cannot start another
    /// scene change.
    /// </summary>
    void DisableAllButtons()
    {
        foreach (var button in buttons)
        {
            if (button.interactable)
            {
                button.enabled = false;
            }
        }
    }

    /// <summary>
    /// Plays the decide sound, waits, fades out, and only then switches scenes, so the fade
    /// finishes before the Stage scene loads.
    /// </summary>
    IEnumerator ChangeScene(string name)
    {
        decideSound.Play();
        yield return new WaitForSeconds(Constant.Scene.DecideWaitSeconds);
        yield return fadePanel.FadeOut(Constant.Scene.DefaultFadeSeconds);

        Scene.PlayScenario(name);
    }
}
