/*
 * Builds the whole game scene in code and keeps references to the parts the console reads and
 * clicks. Build empties the engine and Messenger listeners and registers the skin-item factory. It
 * then creates controllers, ball, platforms and UI under one inactive root, sets their public
 * fields and activates the root last. Objects that must start hidden, such as both windows, every
 * skin and the black mask, are switched off one by one before that. CurrentPlatform reads the same
 * platforms array that PlatformManager changes.
 */
using UnityEngine;

/// <summary>
/// Builds the game's scene in code, as the engine's scene load would: every object inactive under one
/// root while its public fields are set, then the root activated so each Awake runs.
/// </summary>
public class SceneBuilder
{
    /// <summary>
    /// Ten platforms spaced 5 apart from local y 45 put the last one, the success platform, at y 0.
    /// </summary>
    public const int PlatformCount = 10;

    public Ball ball;
    public BallDead ballDead;
    public BallLightPoint ballLightPoint;
    /// <summary>
    /// Six skins, one for each entry in DataManager's unlock table; BallSelect indexes them by skin
    /// id.
    /// </summary>
    public BallChangeColor[] skins = new BallChangeColor[6];
    /// <summary>
    /// One material object is shared by every skin and the trail, so Status can spot red by
    /// reference.
    /// </summary>
    public Material redMat = new Material { name = "Red" };
    /// <summary>
    /// The same array object goes to PlatformManager, so platforms it deactivates show up in
    /// CurrentPlatform.
    /// </summary>
    public GameObject[] platforms = new GameObject[PlatformCount];
    public UIFrame.UIManager uiManager;
    public DeadUI deadUI;
    public BallUI ballUI;

    /// <summary>
    /// Empties the engine and builds a new scene; no frame has run yet.
    /// </summary>
    public static SceneBuilder Build()
    {
        Engine.Clear();
        // Listeners are cleared before anything is built, because the Awake methods that run on
        // activation register them again.
        Messenger.Cleanup();
        // A resource load of this path is served by BuildSkinItem, which makes a new inactive
        // item.
        Resources.Register("PoolManager/UI/BallSkinsItem", BuildSkinItem);
        SceneBuilder s = new SceneBuilder();
        GameObject root = new GameObject("Scene");
        root.SetActive(false);
        Transform r = root.transform;
        Add<GameController>("GameController", r);

        Camera mainCamera = Add<Camera>("MainCamera", r);
        // The tag is what lets Camera.main find this camera, which Status uses for the camera
        // position.
        mainCamera.gameObject.tag = "MainCamera";
        // The ball is built before the rest because it keeps the main camera.
        s.BuildBall(r, mainCamera);
        s.BuildPlatforms(r);
        s.BuildUI(r);

        Add<ThemeManager>("ThemeManager", r).IsShowPlatformEffect = true;
        SoundController sound = Add<SoundController>("SoundController", r);
        // The sound controller gets an AudioSource on its own object.
        sound.audioSource = sound.gameObject.AddComponent<AudioSource>();
        Add<ParticleSystemController>("ParticleSystemController", r).shockEffect = Add<ParticleSystem>("ShockEffect", r);
        BlackMaskTransit transit = Add<BlackMaskTransit>("BlackMaskTransit", r);
        transit.blackMask = Add<UISprite>("BlackMask", transit.transform);
        // The black mask starts hidden; BlackMaskTransit turns it on only for a fade.
        transit.blackMask.gameObject.SetActive(false);
        // Activating the root last runs every Awake with all fields already set.
        root.SetActive(true);
        return s;
    }

    private void BuildBall(Transform r, Camera mainCamera)
    {
        // The ball's own object carries the rigidbody, collider, physics, animation, scale and
        // Ball components; BallCamera and RotateCircle sit under the root instead.
        GameObject go = Child("Ball", r);
        go.AddComponent<Rigidbody>();
        go.AddComponent<Collider>();
        go.AddComponent<BallPhysics>();
        go.AddComponent<Animation>();
        go.AddComponent<BallScale>();
        ball = go.AddComponent<Ball>();
        ball.mainCamera = mainCamera;
        ball.ballCamera = Add<Camera>("BallCamera", r);
        ball.rotateCircle = Child("RotateCircle", r).transform;
        ball.successEffect = Child("SuccessEffect", go.transform);
        ball.faceMat = new Material { name = "Face" };
        ball.faceUp = new Texture { name = "FaceUp" };
        ball.faceDown = new Texture { name = "FaceDown" };
        // Status reports the ball as hidden while this entity is inactive.
        ball.ballEntity = Child("BallEntity", go.transform);

        BallSelect select = Add<BallSelect>("BallSelect", ball.ballEntity.transform);
        for (int i = 0; i < skins.Length; i++)
        {
            GameObject skin = Child("Skin" + i, select.transform);
            // Every skin starts inactive; BallSelect.Start turns on the one whose id is saved.
            skin.SetActive(false);
            skin.AddComponent<Renderer>();
            skins[i] = skin.AddComponent<BallChangeColor>();
            skins[i].mMat = new Material { name = "Skin" + i };
            skins[i].redMat = redMat;
        }
        select.balls = skins;

        BallTrail trail = Add<BallTrail>("BallTrail", go.transform);
        trail.redMat = redMat;
        trail.gameObject.AddComponent<Renderer>();
        BallParticle particle = Add<BallParticle>("BallParticle", go.transform);
        particle.particles = new[] { Child("Spark", particle.transform) };
        // The single spark starts hidden until BallParticle.ShowAllParticle turns it on.
        particle.particles[0].SetActive(false);
        ballLightPoint = Add<BallLightPoint>("BallLightPoint", go.transform);
        ballLightPoint.yellowLightPoint = Child("YellowLightPoint", ballLightPoint.transform);

        ballDead = Add<BallDead>("BallDead", r);
        ballDead.deadEffects = new GameObject[4];
        // The four effects are stored in this order, Pop, Bomb, Skull, Mud; unlike newEffect they
        // are not deactivated here.
        string[] effects = { "Pop", "Bomb", "Skull", "Mud" };
        for (int i = 0; i < effects.Length; i++)
        {
            ballDead.deadEffects[i] = Child(effects[i], ballDead.transform);
        }
        ballDead.newEffect = new[] { Child("SkullNew", ballDead.transform), Child("MudNew", ballDead.transform) };
        ballDead.newEffect[0].SetActive(false);
        ballDead.newEffect[1].SetActive(false);
    }

    /// <summary>
    /// Platforms 5 units apart below the ball, each with a Normal and a Fail trigger, the second also an
    /// AccProp, the last the success platform.
    /// </summary>
    private void BuildPlatforms(Transform r)
    {
        PlatformManager manager = Add<PlatformManager>("PlatformManager", r);
        manager.normalColor = new Color(1f, 1f, 1f);
        manager.hitColor = new Color(1f, 0.5f, 0.5f);
        for (int i = 0; i < PlatformCount; i++)
        {
            GameObject platform = Child("Platform" + (i + 1), manager.transform);
            // Platform1 sits at 45, Platform2 at 40, down to Platform10 at 0.
            platform.transform.localPosition = new Vector3(0f, 45f - 5f * i, 0f);
            platform.AddComponent<Renderer>().material = new Material { name = platform.name };
            platform.AddComponent<Animation>();
            // The last platform gets only a Success trigger, the second gets an extra AccProp
            // trigger, and the rest get Normal and Fail.
            string[] tags = i == PlatformCount - 1 ? new[] { "Success" } : i == 1 ? new[] { "Normal", "Fail", "AccProp" } : new[] { "Normal", "Fail" };
            foreach (string tag in tags)
            {
                // Each trigger is a child object named and tagged after its tag, which is what the
                // land command searches for.
                Add<Collider>(tag, platform.transform).gameObject.tag = tag;
            }
            platforms[i] = platform;
        }
        manager.platforms = platforms;
    }

    private void BuildUI(Transform r)
    {
        uiManager = Add<UIFrame.UIManager>("UIManager", r);
        // DeadUI is stored both here and on the UI manager, where Platform.VideoFinished reaches
        // it through the singleton.
        deadUI = uiManager.deadUI = Add<DeadUI>("DeadUI", uiManager.transform);
        // The game-over window starts hidden; its children are added inactive-parented.
        deadUI.gameObject.SetActive(false);
        Transform d = deadUI.transform;
        deadUI.bgMask = Child("BgMask", d);
        deadUI.bgMask.AddComponent<UISprite>();
        deadUI.bgMask.AddComponent<DeadUIMask>();
        deadUI.adsNotReadyTP = Add<TweenPosition>("AdsNotReady", d);

        deadUI.centerUI = Child("CenterUI", d);
        Transform c = deadUI.centerUI.transform;
        deadUI.currScoreUILabel = Add<UILabel>("CurrScore", c);
        deadUI.bestScoreUILabel = Add<UILabel>("BestScore", c);
        deadUI.stageUILabel = Add<UILabel>("Stage", c);
        deadUI.completePercentLabel = Add<UILabel>("CompletePercent", c);
        deadUI.newBestObj = Child("NewBest", c);
        deadUI.ts01 = deadUI.newBestObj.AddComponent<TweenScale>();
        deadUI.newBestLabel1 = Add<UILabel>("NewBest1", deadUI.newBestObj.transform);
        deadUI.ta01 = deadUI.newBestLabel1.gameObject.AddComponent<TweenAlpha>();
        deadUI.newBestLabel2 = Add<UILabel>("NewBest2", deadUI.newBestObj.transform);
        deadUI.ta02 = deadUI.newBestLabel2.gameObject.AddComponent<TweenAlpha>();
        // Only the current-score and percent labels are listed as widgets to fade out.
        deadUI.fadeOutUIWidget = new UIWidget[] { deadUI.currScoreUILabel, deadUI.completePercentLabel };

        DeadUILevel level = deadUI.deadUILevel = Add<DeadUILevel>("DeadUILevel", d);
        level.currLevelLabel = Add<UILabel>("CurrLevel", level.transform);
        level.nextLevelLabel = Add<UILabel>("NextLevel", level.transform);
        level.processSlider = Add<UISlider>("Process", level.transform);

        deadUI.downBg = Child("DownBg", d);
        Transform down = deadUI.downBg.transform;
        deadUI.ContinueBtn = Child("ContinueBtn", down);
        deadUI.continueTimerSlider = Add<UISlider>("ContinueTimer", deadUI.ContinueBtn.transform);
        deadUI.restartBtn = Child("RestartBtn", down);
        // The field holds the label's game object, not the label.
        deadUI.tapToRestartLabel = Add<UILabel>("TapToRestart", down).gameObject;
        deadUI.noAdsBtn = Add<UISprite>("NoAdsBtn", down);

        ballUI = Add<BallUI>("BallUI", uiManager.transform);
        ballUI.gameObject.SetActive(false);
        ballUI.bgMask = Add<UISprite>("BgMask", ballUI.transform).gameObject;
        ballUI.uiScrollView = Add<UIScrollView>("ScrollView", ballUI.transform);
        // The grid sits under the scroll view; its children are the items Program.Items reads.
        ballUI.uiGrid = Add<UIGrid>("Grid", ballUI.uiScrollView.transform);
        ballUI.process = Add<UILabel>("Process", ballUI.transform);
    }

    /// <summary>
    /// The BallSkinsItem prefab, inactive.
    /// </summary>
    private static GameObject BuildSkinItem()
    {
        GameObject go = new GameObject("BallSkinsItem");
        go.SetActive(false);
        BallSkinItem item = go.AddComponent<BallSkinItem>();
        // Lock is child 0 and Select is child 1; Status relies on index 1 being the select mark.
        item.lockMark = Child("Lock", go.transform);
        item.selectMark = Child("Select", go.transform);
        return go;
    }

    /// <summary>
    /// The platform the ball is over: the first that has not broken away.
    /// </summary>
    public GameObject CurrentPlatform()
    {
        // Platforms are searched from Platform1 down; Array.Find returns null once none is active.
        return System.Array.Find(platforms, p => p.activeSelf);
    }

    private static GameObject Child(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        return go;
    }

    private static T Add<T>(string name, Transform parent) where T : Component
    {
        // Every object made this way is a new child with a single added component of type T.
        return Child(name, parent).AddComponent<T>();
    }
}
