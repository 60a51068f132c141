/*
 * Controls the player ball. Trigger contacts with tagged colliders decide between a bounce,
 * shattering a platform, game over, level success or entering a speed-up mode. Each outcome fans
 * out to the PlatformManager, particle, sound and scale singletons and to Messenger broadcasts.
 * Update detects when the ball drops below the current platform's y and counts consecutive passes,
 * and OnTriggerEnter uses that count to shatter a platform once the streak reaches three.
 * GameStart and Revive are registered with Messenger in Awake and reset position, physics and
 * effects. A timer-driven turn of rotateCircle swaps the camera culling masks while it runs. A
 * football mode changes global gravity and drag around each pass.
 */
using UnityEngine;
using System.Collections;

public class Ball : MSingleton<Ball>
{
    /// <summary>
    /// 100%成功率的天
    /// </summary>
    private const int maxPassCount = 5;

    /// <summary>     
    /// 初始大小  
    /// </summary>     
    public float startSize;

    public GameObject successEffect;

    //变个脸
    public Material faceMat;
    public Texture faceUp;
    public Texture faceDown;
    /// <summary>
    /// Update increments this on each pass. It is reset to zero by each trigger contact that gets
    /// past the same-frame guard. Once it reaches superContinousCount, the next platform contact
    /// shatters the platform instead of bouncing.
    /// </summary>
    private int continuousCount;//连续穿天计数

    public GameObject ballEntity;

    public GameObject deadPS;

    /// <summary>
    /// Added to the ball's y before the pass test; a negative value during acceleration makes a
    /// pass register earlier, while the ball is still above the platform.
    /// </summary>
    private float yOffset = 0f;
    /// <summary>
    /// Restored into yOffset when a speed-up ends.
    /// </summary>
    private float oriYoffset = 0f;
    /// <summary>
    /// Streak length at which a Normal or Fail contact shatters the platform.
    /// </summary>
    private int superContinousCount = 3;
    private float speedUpYoffset = -5f;
    private Animation mAnima;

    private BallPhysics ballPhysics;
    private Transform mTrans;

    /// <summary>     
    /// 设置一次速度 
    /// </summary>     
    private bool setUpvelocity = false;

    private bool isSuccess;

    public float startDrag = 1.5f;

    public float endDrag = 0.5f;

    public float passDrag;

    public Vector3 passVelocity;

    public float dropGravity;

    public float dropDrag;

    public bool isPassFootball;

    public float dropEffectOffsetY = 0f;

    public float dropEffectPosZ;
    public Vector3 dropEffectEuler;

    #region 旋转效果
    /// <summary>     
    /// 旋转速度     
    /// </summary>     
    private float rotateSpeed;

    /// <summary>     
    /// 旋转开始     
    /// </summary>     
    private bool isRotateStart = false;

    /// <summary>     
    /// 旋转开始     
    /// </summary>     
    public bool IsRotateStart
    {
        get { return isRotateStart; }
        set { isRotateStart = value; }
    }

    public Transform rotateCircle;

    private Vector3 rotateAroundAxis = new Vector3(0, 30, -2.3f);
    #endregion

    private Vector3 successSpeed = Vector3.zero;

    /// <summary>
    /// Set when a second trigger fires at the same Time.time. PlayDropPS then skips its particle,
    /// so only the first contact in a frame spawns a drop effect.
    /// </summary>
    private bool isSameFrame = false;

    /// <summary>
    /// Once a shatter has happened, later trigger contacts in the same frame are ignored entirely.
    /// A single frame therefore cannot shatter a platform and then also bounce or fail.
    /// </summary>
    private bool isSuperBreakInSameFrame = false;

    private Collider mCollider;

    private bool isAcc = false;

    public bool IsAcc
    {
        get
        {
            return isAcc;
        }
    }
    private int accPassCount = 0;

    private bool isBeRed = false;

    private Transform deadPSEffectTrans;

    /// <summary>
    /// Starting at -1 means the first contact can never match Time.time, so it is never treated as
    /// a same-frame contact.
    /// </summary>
    private float lastCollisionTime = -1f;

    public Camera ballCamera;

    public Camera mainCamera;

    private bool isPlayRotate = false;

    /// <summary>
    /// Cleared for 0.35 s after a bounce or failure, with Invoke calling SetCheckPassPlatform to
    /// set it again. This pauses the below-platform test in Update for that time.
    /// </summary>
    private bool isCheckPassPlatform = true;
    void Awake()
    {
        base.Awake();
        mCollider = collider;
        ballPhysics = GetComponent<BallPhysics>();
        mTrans = transform;
        Messenger.AddListener("Messenger_StartGame", GameStart);
        Messenger.AddListener("Messenger_Revive", Revive);
    }

    void OnTriggerEnter(Collider other)
    {
        if (!GameController.IsGameActive)
        {
            return;
        }

        // Time.time stays constant within a frame, so equality identifies contacts that arrive in
        // the same frame.
        if (Time.time == lastCollisionTime)
        {
            isSameFrame = true;
            if (isSuperBreakInSameFrame)
            {
                return;
            }
        }
        else
        {
            isSameFrame = false;
            isSuperBreakInSameFrame = false;
        }

        lastCollisionTime = Time.time;

        // Runs for every contact, but it changes gravity and drag only in football mode.
        StartPass();

        if (other.gameObject.CompareTag("Normal"))
        {
            Messenger.Broadcast("Messenger_BallHitCollider");
            // On a Normal platform the tip needs a streak of at least 2. The Fail branch shows it
            // from a streak of 1.
            if (continuousCount > 1)
            {
                //显示连续穿过表情
                Messenger.Broadcast<int>("Messenger_ShowMotivateTip", continuousCount);
            }
            // Example: three passes in a row leave continuousCount at 3, so this contact shatters
            // the platform and resets the streak instead of bouncing.
            if (continuousCount >= superContinousCount)
            {
                //平台碎裂
                MSingleton<PlatformManager>.Instance.HitPlatform();
                //scale 放大
                //显示效果
                MSingleton<ParticleSystemController>.Instance.ShowShockEffect(continuousCount);
                //显示DevilUI
                Messenger.Broadcast<int, bool>("Messenger_PassPlatform_Shock", continuousCount, true);
                Messenger.Broadcast("Messenger_BallHitCollider");
                //向下自由落体
                ballPhysics.SetVelocity();
                ResetContinuousCount();
                PlayDropPS(other.transform);
                //平台爆炸的音效
                MSingleton<SoundController>.Instance.PlayEffect(SoundsType.Break_Crush, false, 1f);

                if (faceUp != null)
                {
                    faceMat.SetTexture("_MainTex", faceUp);
                }

                MSingleton<BallScale>.Instance.PlayScaleAnima();
                Messenger.Broadcast("Messenger_BallHitPlatform");
                Platform.Vibrate(50);
                isSuperBreakInSameFrame = true;
                // Returning skips the tail of the method, which would only reset the streak again.
                // It also leaves isSuperBreakInSameFrame set for the rest of this frame.
                return;
            }
            if (isPassFootball)
            {
                MSingleton<FollowBallNpc>.Instance.MoveToOriginal();
            }
            ballPhysics.SetVelocity();
            PlayDropPS(other.transform);
            MSingleton<SoundController>.Instance.PlayEffect(SoundsType.Drop_Leaf, false, 1f);
            MSingleton<BallScale>.Instance.PlayScaleAnima();
            Messenger.Broadcast("Messenger_BallHitPlatform");
            MSingleton<PlatformManager>.Instance.PlatformPlayAnimation();
            PlayRipple(other.transform);
            isCheckPassPlatform = false;
            Invoke("SetCheckPassPlatform", 0.35f);
            MSingleton<PlatformManager>.Instance.HitPlatform();
        }
        else if (other.gameObject.CompareTag("Fail"))
        {
            Messenger.Broadcast("Messenger_BallHitCollider");
            if (continuousCount > 0)
            {
                //显示连续穿过表情
                Messenger.Broadcast<int>("Messenger_ShowMotivateTip", continuousCount);
            }
            // A long enough streak rescues the ball: a Fail platform shatters the same way a
            // Normal one does, and the game does not end.
            if (continuousCount >= superContinousCount)
            {
                //平台碎裂
                MSingleton<PlatformManager>.Instance.HitPlatform();
                //scale 放大
                //显示效果
                MSingleton<ParticleSystemController>.Instance.ShowShockEffect(continuousCount);
                //显示DevilUI
                Messenger.Broadcast<int, bool>("Messenger_PassPlatform_Shock", continuousCount, true);
                Messenger.Broadcast("Messenger_BallHitCollider");
                //向下自由落体
                ballPhysics.SetVelocity();
                ResetContinuousCount();
                PlayDropPS(other.transform);
                //平台爆炸的音效
                MSingleton<SoundController>.Instance.PlayEffect(SoundsType.Break_Crush, false, 1f);

                if (faceUp != null)
                {
                    faceMat.SetTexture("_MainTex", faceUp);
                }
                MSingleton<BallScale>.Instance.PlayScaleAnima();
                Messenger.Broadcast("Messenger_BallHitPlatform");
                Platform.Vibrate(50);
                isSuperBreakInSameFrame = true;
                return;
            }
            // Making the body kinematic stops physics from moving the hidden ball. Revive and
            // GameStart turn physics back on.
            ballPhysics.SetKinematic(true);
            Messenger.Broadcast("Messenger_GameFail");
            NGUITools.SetActive(ballEntity, false);
            PlayDeadPS();
            MSingleton<SoundController>.Instance.PlayEffect(SoundsType.Dead, false, 1f);
            PlayRipple(other.transform);
            PianoKey pianoKey = other.gameObject.GetComponent<PianoKey>();
            if (pianoKey != null)
            {
                pianoKey.PlayEffect();
            }

            // Level failures are recorded only for story levels below 100.
            if (GameController.CurrGameType == GameType.Story && PlayerPrefsManger.CURRLEVEL < 100)
            {
                FlurryManager.RecordFlurry(FlurryManager.Event_Level.Level_Fail, PlayerPrefsManger.CURRLEVEL.ToString());
            }
            isCheckPassPlatform = false;
            Invoke("SetCheckPassPlatform", 0.35f);
        }
        else if (other.gameObject.CompareTag("Success"))
        {
            MSingleton<PlatformManager>.Instance.HitPlatform();
            if (continuousCount > 0)
            {
                //显示连续穿过表情
                Messenger.Broadcast<int>("Messenger_ShowMotivateTip", continuousCount);
            }

            Messenger.Broadcast("Messenger_BallHitCollider");
            isSuccess = true;
            Messenger.Broadcast("Messenger_GameSuccess");
            MSingleton<SoundController>.Instance.PlayEffect(SoundsType.Win, false, 1f);
            PlayDropPS(other.transform);
            MSingleton<BallScale>.Instance.PlayScaleAnima();
            MSingleton<PlatformManager>.Instance.PlatformPlayAnimation();
            PlayRipple(other.transform);
            ballPhysics.SetVelocity();
            MSingleton<PlatformManager>.Instance.DestroySuccessPlatform();
            // With isStart false, RotateUpdate waits 0.8 s with the ball camera hidden. Because
            // totalCircle is then 0, its else branch restores the cameras without turning the
            // circle.
            StartRotate();
            isRotateStart = true;
        }
        else if (other.gameObject.CompareTag("AccProp"))
        {
            //加速
            isAcc = true;
            // With the collider off, no more trigger contacts arrive, so passes come only from the
            // y test in Update. The negative yOffset makes that test fire 5 units early.
            mCollider.enabled = false;
            accPassCount = 0;
            isBeRed = false;
            yOffset = speedUpYoffset;
        }
        // Reached by every branch that does not return, including Success and AccProp, so any such
        // contact ends the streak.
        ResetContinuousCount();
        if (faceUp != null)
        {
            faceMat.SetTexture("_MainTex", faceUp);
        }
    }

    private void BallBeRed()
    {
        isBeRed = true;
        MSingleton<BallParticle>.Instance.ShowAllParticle();
        MSingleton<BallTrail>.Instance.BeRed();
        MSingleton<BallSelect>.Instance.BeRed();
    }

    private void SetCheckPassPlatform()
    {
        isCheckPassPlatform = true;
    }

    void Update()
    {
        RotateUpdate();

        if (!GameController.IsGameActive)
        {
            return;
        }

        // Example: with the platform at y 20 and yOffset -5 during a speed-up, a ball at y 24
        // counts as passed, because 24 - 5 = 19 is below 20.
        if ((mTrans.position.y + yOffset < PlatformManager.GetCurrPlatformPos().y) && this.isCheckPassPlatform)
        {
            MSingleton<PlatformManager>.Instance.HitPlatform(false);
            StartDrop();
            // These broadcasts carry the streak before it is incremented, so the first pass after
            // a contact sends 0.
            Messenger.Broadcast<int>("Messenger_PassPlatform", continuousCount);
            Messenger.Broadcast<int>("Messenger_ShowContinueTip", continuousCount);
            MSingleton<SoundController>.Instance.PlayEffect(SoundsType.Break_Break, false, 1f);
            AddContinousCount();

            if (faceDown != null)
            {
                faceMat.SetTexture("_MainTex", faceDown);
            }

            if (isAcc)
            {
                accPassCount++;
                // Example: after an AccProp, the sixth pass raises accPassCount to 6. That exceeds
                // 5, so the collider returns and yOffset is restored.
                if (accPassCount > maxPassCount)
                {
                    accPassCount = 0;
                    isAcc = false;
                    mCollider.enabled = true;
                    yOffset = oriYoffset;
                }
                // The red look is applied once per speed-up. isBeRed is cleared only when the next
                // AccProp is collected.
                if (!isBeRed)
                {
                    BallBeRed();
                }
            }
        }

        if (!isPassFootball && !isPlayRotate)
        {
            // Mathf.Lerp clamps progress to 0..1. With the defaults 1.5 and 0.5, a progress of 0.5
            // gives a drag of 1.0. Football mode and the spin keep their own drag.
            ballPhysics.Rigid.drag = Mathf.Lerp(startDrag, endDrag, MSingleton<PlatformManager>.Instance.GetProcess);
        }
    }

    void LateUpdate()
    {
        if (setUpvelocity && !isPassFootball)
        {
            ballPhysics.SetVelocity();
            setUpvelocity = false;
        }
    }



    private void Revive()
    {
        isSuccess = false;

        NGUITools.SetActive(ballEntity, true);
        ballPhysics.SetKinematic(false);
        NGUITools.SetActive(successEffect, false);
        // Moves the ball 30 units up from where it stopped. In football mode it is then lowered by
        // 10.5, a net rise of 19.5, and starts dropping at once.
        mTrans.localPosition += Vector3.up * 30f;
        if (isPassFootball)
        {
            mTrans.localPosition -= Vector3.up * 10.5f;
            StartDrop();
        }
        StopDeadPS();
        MSingleton<BallScale>.Instance.StopPlay();
        // Puts the camera back at the same fixed position that GameStart uses.
        Camera.main.transform.position = new Vector3(0f, 44.33154f, -50f);
    }

    /// <summary>     
    /// 可能需要调用多次  
    /// </summary>     
    void GameStart()
    {
        StopRotate();
        isSuccess = false;

        NGUITools.SetActive(ballEntity, true);
        ballPhysics.SetKinematic(false);
        MSingleton<BallScale>.Instance.StopPlay();
        NGUITools.SetActive(successEffect, false);
        // Unlike Revive, this sets an absolute start position. Football mode uses its own start
        // point.
        mTrans.localPosition = new Vector3(0f, 50, -7.6f);
        if (isPassFootball)
        {
            mTrans.localPosition = new Vector3(0f, 39.43f, -9f);
            StartDrop();
        }
        mTrans.localRotation = Quaternion.identity;
        Camera.main.transform.position = new Vector3(0f, 44.33154f, -50f);
        StopDeadPS();
        if (isPassFootball)
        {
            MSingleton<FollowBallNpc>.Instance.MoveToOriginal();
        }

        // isRotateStart is cleared here only in endless mode. Other modes keep the value set by a
        // previous success.
        if (GameController.CurrGameType == GameType.Endless)
        {
            isRotateStart = false;
        }
    }

    private void ResetContinuousCount()
    {
        continuousCount = 0;
    }
    private void AddContinousCount()
    {
        continuousCount++;
    }

    private void PlayRipple(Transform collision)
    {
        // Themes that turn off platform effects get no ripple at all.
        if (!MSingleton<ThemeManager>.Instance.IsShowPlatformEffect)
        {
            return;
        }

        //启用粒子池
        Transform particle1 = MSingleton<PoolController>.Instance.SpawnItem(ConstantVar.ResourcePath_Particle_PlatformEffect, "Pool_Particle");
        particle1.position = collision.transform.position;
        particle1.rotation = Quaternion.Euler(Vector3.zero);
        // The coroutine is started by name with the particle as its argument. It returns the
        // particle to the Pool_Particle pool after 0.4 s.
        StartCoroutine("DespawnPlatformEffect", particle1);
    }

    private IEnumerator DespawnPlatformEffect(Transform trans)
    {
        yield return new WaitForSeconds(0.4f);
        PoolManager.Pools["Pool_Particle"].Despawn(trans);
    }

    private void PlayDropPS(Transform other)
    {
        if (isSameFrame)
        {
            return;
        }
        Transform particle;
        // Both branches use the same -90 degree x rotation and differ only in which pooled
        // resource they spawn.
        if (!ABTest.IsNewDropEffect())
        {
            particle = MSingleton<PoolController>.Instance.SpawnItem(ConstantVar.ResourcePath_Particle_DropEffect, "Pool_Particle");
            particle.localRotation = Quaternion.Euler(Vector3.right * -90f);
        }
        else
        {
            particle = MSingleton<PoolController>.Instance.SpawnItem(ConstantVar.ResourcePath_Particle_DropEffectNew, "Pool_Particle");
            particle.localRotation = Quaternion.Euler(Vector3.right * -90f);
        }
        // Four themes use fixed height offsets at z -11. Every other theme uses the inspector
        // fields dropEffectOffsetY, dropEffectPosZ and dropEffectEuler.
        if (MSingleton<ThemeManager>.Instance.themeType == ThemeType.Horse01)
        {
            particle.position = new Vector3(0f, other.transform.position.y + 1.6f, -11f);
        }
        else if (MSingleton<ThemeManager>.Instance.themeType == ThemeType.Glow02)
        {
            particle.position = new Vector3(0f, other.transform.position.y + 2f, -11f);
        }
        else if (MSingleton<ThemeManager>.Instance.themeType == ThemeType.BasketBall01)
        {
            particle.position = new Vector3(0f, other.transform.position.y + 0.8f, -11f);
            particle.localRotation = Quaternion.identity;
        }
        else if (MSingleton<ThemeManager>.Instance.themeType == ThemeType.BasketBall02)
        {
            particle.position = new Vector3(0f, other.transform.position.y + 1.3f, -11f);
            particle.localRotation = Quaternion.identity;
        }
        else
        {
            particle.position = new Vector3(0f, other.transform.position.y + dropEffectOffsetY, dropEffectPosZ);
            particle.localRotation = Quaternion.Euler(dropEffectEuler);
        }
        // Parenting to the platform's parent makes the effect follow that object's movement.
        particle.parent = other.transform.parent;

        MSingleton<PlatformManager>.Instance.SpawnDropEffect(particle);

        // Switching the pooled object off and then on sends it through disable and enable again,
        // including when it is reused from the pool.
        NGUITools.SetActive(particle.gameObject, false);
        NGUITools.SetActive(particle.gameObject, true);
    }

    private void PlayDeadPS()
    {
        MSingleton<BallDead>.Instance.ShowDeadPS();
    }

    private void StopDeadPS()
    {
        MSingleton<BallDead>.Instance.HideDeadPS();
    }

    private void StartDrop()
    {
        if (!isPassFootball)
        {
            return;
        }

        // Physics.gravity is global, so this changes gravity for every rigidbody in the scene, not
        // only the ball.
        Physics.gravity = Vector3.up * dropGravity;

        ballPhysics.Rigid.drag = dropDrag;
    }

    private void StartPass()
    {
        if (!isPassFootball)
        {
            return;
        }
        Physics.gravity = Vector3.zero;

        ballPhysics.Rigid.drag = passDrag;
    }

    private void Pass(Vector3 speed)
    {
        if (!isPassFootball)
        {
            return;
        }
        // An upward velocity cancels any pending delayed StartDrop, so the ball keeps its
        // zero-gravity flight.
        ballPhysics.SetVelocity(speed);
        if (speed.y > 0f)
        {
            CancelInvoke("StartDrop");
        }
    }

    private void PassByDestroy()
    {
        if (!isPassFootball)
        {
            return;
        }
        StartPass();
        // Pass runs before the new Invoke, so an upward passVelocity cancels only an earlier
        // pending drop, not the one scheduled next.
        Pass(passVelocity);
        MSingleton<FollowBallNpc>.Instance.MoveToOriginal();
        Invoke("StartDrop", 0.68f);
    }

    #region 旋转

    private void StartRotate(bool isStart = false)
    {
        StartRotateUpdate(isStart);
        NGUITools.SetActive(ballCamera.gameObject, false);
        // Swaps the main camera onto the rotation mask while the ball camera is off. StopRotate
        // and the end of RotateUpdate restore the other mask.
        mainCamera.cullingMask = cullingMaskRotate;
    }

    private void StopRotate()
    {
        StopRotateUpdate();
        rotateCircle.localEulerAngles = Vector3.zero;
        isPlayRotate = false;
        MSingleton<BallLightPoint>.Instance.StopRotate();
        NGUITools.SetActive(ballCamera.gameObject, true);
        mainCamera.cullingMask = cullingMaskNotRotate;
    }

    /// <summary>     
    /// 开始转   
    /// </summary>     
    private bool isRotateBall = false;

    private float rotateTimer;

    private float totalCircle = 0f;

    private void StartRotateUpdate(bool isStart = false)
    {
        // isStart true gives two turns of 0.6 s each, 1.2 s in total, with no wait. isStart false
        // waits 0.8 s and sets zero turns.
        totalCircle = isStart ? 2 : 0;
        isRotateBall = true;
        rotateTimer = 0f;
        isPlayRotate = true;
        MSingleton<BallLightPoint>.Instance.StartRotate();
        isWaitForOver = !isStart;
        // Update skips its drag lerp while isPlayRotate is set, so this drag of 4 holds for the
        // whole spin.
        rigidbody.drag = 4f;
    }

    private float timePreCircle = 0.6f;

    private bool isWaitForOver = false;
    /// <summary>     
    /// 结束转  
    /// </summary>     
    private void StopRotateUpdate()
    {
        isRotateBall = false;
    }

    int cullingMaskNotRotate = 2871;

    int cullingMaskRotate = 0xf37;
    private void RotateUpdate()
    {
        if (isRotateBall == true)
        {
            rotateTimer += Time.deltaTime;
            // The wait ends by resetting the timer, so the turns are timed from the end of the
            // wait.
            if (isWaitForOver)
            {
                if (rotateTimer > 0.8f)
                {
                    isWaitForOver = false;
                    rotateTimer = 0;
                }
                return;
            }

            if (rotateTimer < timePreCircle * totalCircle)
            {
                // Example: at rotateTimer 0.9 with 0.6 s per circle, (0.9 % 0.6) / 0.6 = 0.5, so
                // the circle sits at 180 degrees around y.
                rotateCircle.localEulerAngles = ((rotateTimer % timePreCircle) / timePreCircle) * 360f * Vector3.up;
            }
            else
            {
                // Ending here undoes the same camera and light changes that StopRotate undoes.
                rotateCircle.localEulerAngles = Vector3.zero;
                isRotateBall = false;
                isPlayRotate = false;
                MSingleton<BallLightPoint>.Instance.StopRotate();
                NGUITools.SetActive(ballCamera.gameObject, true);
                mainCamera.cullingMask = cullingMaskNotRotate;
            }
        }
    }

    #endregion

}
