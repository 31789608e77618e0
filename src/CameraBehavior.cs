/*
 * Drives a singleton orthographic camera that tints its background on audio beats and zooms out to
 * keep several players in view. OnEnable subscribes handlers to beat, level-loading,
 * level-assembled, player, beat-precision and size-trigger events. Those handlers update shared
 * fields: the current and next colours, the target size, the grow percent and the beat precision.
 * Update and LateUpdate then ease the camera toward those fields each frame. Level data chooses
 * the background settings and ambient light when loading starts, and the target size once the
 * level is assembled. Awake must run before Start, because it stores the global settings that
 * UpdateColorParameters falls back to.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Collections.Generic;

public class CameraBehavior : Singleton<CameraBehavior>
{
    public enum CameraStates
    {
        following
    }

    CameraStates currentState = CameraStates.following;

    /// <summary>
    /// Caches the Camera on this object on first read, so later reads skip GetComponent.
    /// </summary>
    Camera m_camera;
    public Camera camera
    {
        get
        {
            if (m_camera == null)
            {
                m_camera = GetComponent<Camera>();
            }

            return m_camera;
        }
    }


    /// <summary>
    /// Portrait and landscape size multipliers. platformCameraSizeFactor picks one by comparing
    /// screen width to height, and a square screen counts as landscape.
    /// </summary>
    [SerializeField, Range(0.1f, 2.5f)]
    float platformCameraSizeFactorPortrait = 1f;
    [SerializeField, Range(0.1f, 2.5f)]
    float platformCameraSizeFactorLandscape = 1f;

    [SerializeField] Camera topDownCamera;

    public Camera TopDownCamera { get { return topDownCamera; } }

    CameraDolly cameraDolly;

    Transform playerTransform;

    /// <summary>
    /// Returns null until GameManager has a main player, and looks it up again on each read while
    /// it is still null.
    /// </summary>
    Transform PlayerTransform
    {
        get
        {
            if (playerTransform == null && GameManager.Instance.MainPlayerRef)
            {
                playerTransform = GameManager.Instance.MainPlayerRef.transform;
            }
            return playerTransform;
        }
    }

    /// <summary>
    /// Returns an empty array when no CameraDolly was found in the parents, so callers can test
    /// Length without a null check.
    /// </summary>
    Transform[] PlayerTransforms
    {
        get {
            if (cameraDolly == null)
            {
                return new Transform[0];
            }
            return cameraDolly.PlayerTransforms;
        }
    }
    
    [SerializeField] float playerCameraSizeFactor = 1f;
    [SerializeField] AnimationCurve zoomCurve = new AnimationCurve();

    [SerializeField, Range(0.01f, 10)] float sizeChangeSpeed = 3f;
    /// <summary>
    /// Multiplied by Time.deltaTime as a lerp weight. At 60 fps that gives 0.0167 * 100 ≈ 1.67,
    /// which Color.Lerp clamps to 1, so the colour effectively snaps.
    /// </summary>
    [SerializeField] float colorLerpSpeed = 100f;
    [SerializeField] bool enableDiscoMode = true;

    Vector2[] prevTouchpositions;

    /// <summary>
    /// Written by HandleMeterChange and compared against discoThreshold in IsSideChainActive.
    /// </summary>
    float beatPrecision = 0;
    [Range(0, 1f)] public float discoThreshold = 0.75f;
    /// <summary>
    /// Used only when scaleWithBeatPrecision is set: it maps beat precision to the satMax written
    /// in HandleMeterChange.
    /// </summary>
    public AnimationCurve beatPrecisionIntensityCurve = AnimationCurve.Linear(0, 0, 1, 1);
    /// <summary>
    /// Maps normalized beat time to the weight of the current colour over baseColor. With the
    /// default curve the colour starts fully current at the beat and falls back to baseColor by its
    /// end.
    /// </summary>
    public AnimationCurve beatColorFalloff = AnimationCurve.Linear(0, 1, 1, 0);

    /// <summary>
    /// Reused by IsOccluded, which resets its origin and direction on each call.
    /// </summary>
    Ray occlusionRay;

    float occlusion;
    float occlusionTmp;

    public float Occlusion
    {
        get
        {
            return occlusion;
        }
        // Pushes the value to the audio "occlusion" parameter only when it actually changes.
        private set
        {
            if (value != occlusion)
            {
                occlusion = value;
                AudioManager.instance.SetParameter("occlusion", value);
            }
        }
    }

    /// <summary>
    /// Starts at -1 so the first sequential step lands on index 0.
    /// </summary>
    int currentColorIndex = -1;
    /// <summary>
    /// The colour shown for this beat, and the colour prepared for the following beat.
    /// </summary>
    Color currentBackgroundColor = Color.black;
    Color nextBackgroundColor = Color.black;

    [SerializeField] LayerMask occlusionLayermask;

    [SerializeField, TagDropdown] string occludingObjects;

    [Header("Debug")]
    public Color debugBackgroundColor = Color.green;
    public KeyCode toggleDebugBackgroundKey = KeyCode.V;
    public KeyCode toggleDiscoModeKey = KeyCode.B;
    public bool scaleWithBeatPrecision = false;
    public bool enableDebugBackground = false;
    /// <summary>
    /// A static field, shared across instances. When it is above zero, Awake applies it as the
    /// starting orthographic size.
    /// </summary>
    private static float cameraSize = -1;


    CameraShake cameraShake;

    public CameraShake.ShakeProperties shakeProperties;

    float defaultCameraSize;

    /// <summary>
    /// The base size already multiplied by the platform factor.
    /// </summary>
    [SerializeField] float targetCameraSize;

    float platformCameraSizeFactor { get { return Screen.width >= Screen.height ? platformCameraSizeFactorLandscape : platformCameraSizeFactorPortrait; } }

    public float CameraSizeGrowFromCurve
    {
        get
        {
            return zoomCurve.Evaluate(playerCameraSizeGrowPercent);
        }
    }

    /// <summary>
    /// Example: targetCameraSize 5, zoomCurve yields 0.4, playerCameraSizeFactor 1, so 5 * (1 + 0.4
    /// * 1) = 7.
    /// </summary>
    public float PlayerCameraSize
    {
        get
        {
            return targetCameraSize * (1 + CameraSizeGrowFromCurve * playerCameraSizeFactor);
        }
    }

    /// <summary>
    /// Set by CalculateCameraSize from the players' viewport rectangle and used as the zoomCurve
    /// input.
    /// </summary>
    float playerCameraSizeGrowPercent;

    Rect playerViewportRect;

    LevelData levelData;

    public float CameraAspect
    {
        get
        {
            return camera.aspect;
        }
    }

    public float ScreenAspect
    {
        get
        {
            return (float)Screen.width / (float)Screen.height;
        }
    }

    /// <summary>
    /// Returns true if the beat is currently hit - will mostly be true for a few frames, but can be used as an indicator
    /// </summary>
    public bool IsSideChainActive
    {
        get
        {
            return beatPrecision >= discoThreshold;
        }
    }

    public bool DiscoModeActive
    {
        get
        {
            return enableDiscoMode;
        }
    }

    /// <summary>
    /// Serialized both by Unity and by XmlSerializer under the short element names given.
    /// </summary>
    [System.Serializable]
    public class CameraBackgroundSettings
    {
        public enum BackgroundStyle
        {
            /// <summary>
            /// Numbering starts at 1, so a value of 0 matches no case in OnBeat and both colours
            /// stay at baseColor.
            /// </summary>
            randomColor = 1,
            randomOrder,
            sequentialOrder
        }

        [XmlElement("bgStyle")]
        public BackgroundStyle bgStyle = BackgroundStyle.randomColor;

        [XmlArray("bgColors")]
        [XmlArrayItem("color")]
        public List<Color> bgColors = new List<Color>();

        [XmlElement("baseColor")]
        public Color baseColor = Color.black;

        [Header("Random Color")]
        [XmlElement("hueMin"), Range(0, 1)]
        public float hueMin;
        [XmlElement("hueMax"), Range(0, 1)]
        public float hueMax = 1;
        [XmlElement("satMin"), Range(0, 1)]
        public float satMin;
        [XmlElement("satMax"), Range(0, 1)]
        public float satMax = 1;
        [XmlElement("intMin"), Range(0, 1)]
        public float intMin;
        [XmlElement("intMax"), Range(0, 1)]
        public float intMax = 1;


    }

    [SerializeField] CameraBackgroundSettings currentBackgroundSettings;

    /// <summary>
    /// CameraBackgroundSettings is a class, so this holds the same object as the inspector field.
    /// Edits made by HandleMeterChange or UpdateBackgroundColorParameters therefore reach the
    /// global settings whenever no level override is active.
    /// </summary>
    CameraBackgroundSettings globalBackgroundSettings;

    void Awake()
    {
        prevTouchpositions = new Vector2[2];
        prevTouchpositions[0] = Vector2.zero;
        prevTouchpositions[1] = Vector2.zero;
        // The static size is applied before defaultCameraSize is read, so it becomes the default.
        if(cameraSize > 0)
        {
            camera.orthographicSize = cameraSize;
        }

        globalBackgroundSettings = currentBackgroundSettings;

        defaultCameraSize = camera.orthographicSize;

        // Example: orthographic size 5 on a portrait screen with factor 1.2 gives a target of 6.
        targetCameraSize = defaultCameraSize * platformCameraSizeFactor;

        cameraShake = GetComponentInParent<CameraShake>();

        cameraDolly = GetComponentInParent<CameraDolly>();

        occlusionRay = new Ray(transform.position, transform.forward);

        PostProcessingSettings.SetInitialSettings();
    }

    void Start()
    {
        // Start runs after Awake, so globalBackgroundSettings is already set for the fallback.
        levelData = LevelDataHandler.CurrentLevelData;
        UpdateColorParameters(levelData);
    }

    void OnEnable()
    {
        // Removing before adding keeps repeated enables from registering a handler twice.
        AudioManager.OnBeat.RemoveListener(OnBeat);
        AudioManager.OnBeat.AddListener(OnBeat);

        GameManager.OnLevelLoadingStarted -= OnLevelFinish;
        GameManager.OnLevelLoadingStarted += OnLevelFinish;

        LevelObjectHandler.OnLevelAssembled -= LevelObjectHandler_OnLevelAssembled;
        LevelObjectHandler.OnLevelAssembled += LevelObjectHandler_OnLevelAssembled;

        // PlayerManager.Instance must exist by the time this object is enabled.
        PlayerManager.Instance.OnAllPlayersBeatPrecisionChange -= HandleMeterChange;
        PlayerManager.Instance.OnAllPlayersBeatPrecisionChange += HandleMeterChange;

        PlayerBehavior.OnPlayerDeath -= HandleDeathEvent;
        PlayerBehavior.OnPlayerDeath += HandleDeathEvent;

        PlayerBehavior.OnPlayerPositionChanged -= PlayerBehavior_OnPlayerPositionChanged;
        PlayerBehavior.OnPlayerPositionChanged += PlayerBehavior_OnPlayerPositionChanged;

        TriggerCameraSizeChange.OnCameraSizeTrigger -= UpdateTargetSize;
        TriggerCameraSizeChange.OnCameraSizeTrigger += UpdateTargetSize;
    }

    void OnDisable()
    {
        AudioManager.OnBeat.RemoveListener(OnBeat);

        GameManager.OnLevelLoadingStarted -= OnLevelFinish;

        LevelObjectHandler.OnLevelAssembled -= LevelObjectHandler_OnLevelAssembled;

        PlayerBehavior.OnPlayerDeath -= HandleDeathEvent;

        PlayerBehavior.OnPlayerPositionChanged -= PlayerBehavior_OnPlayerPositionChanged;

        TriggerCameraSizeChange.OnCameraSizeTrigger -= UpdateTargetSize;
    }

    void Update()
    {

        // While the beat is hit, the colour is rebuilt each frame from baseColor toward the
        // current colour by the falloff curve. Otherwise it eases toward the current colour.
        if (IsSideChainActive && enableDiscoMode)
        {
            camera.backgroundColor = Color.Lerp(currentBackgroundSettings.baseColor, currentBackgroundColor,
                    beatColorFalloff.Evaluate(AudioManager.Instance.NormalizedBeatTime));
        }
        else
        {
            camera.backgroundColor = Color.Lerp(camera.backgroundColor, currentBackgroundColor, Time.deltaTime * colorLerpSpeed);
        }

        if (GameManager.DEBUG_KEYS)
        {
            if (Input.GetKeyDown(toggleDebugBackgroundKey))
            {
                enableDebugBackground = !enableDebugBackground;
            }

            if (Input.GetKeyDown(toggleDiscoModeKey))
            {
                enableDiscoMode = !enableDiscoMode;
            }
        }

        // Checked last, so the debug colour overrides both colour paths.
        if (enableDebugBackground)
        {
            camera.backgroundColor = debugBackgroundColor;
        }
    }

    void LateUpdate()
    {
        // Zooms out to PlayerCameraSize only when it exceeds the target and more than one player
        // is tracked. Otherwise it eases back to the target.
        if (PlayerCameraSize > targetCameraSize && PlayerTransforms.Length > 1)
        {
            // Example: at deltaTime 0.016 and speed 3, each frame closes 4.8% of the remaining
            // gap.
            camera.orthographicSize = Mathf.Lerp(camera.orthographicSize, PlayerCameraSize, Time.deltaTime * sizeChangeSpeed);
        }
        else
        {
            camera.orthographicSize = Mathf.Lerp(camera.orthographicSize, targetCameraSize, Time.deltaTime * sizeChangeSpeed);
        }
    }

    void OnDrawGizmosSelected()
    {
        if (cameraDolly == null)
        {
            return;
        }

        // DrawCube takes a full size, so the extents are doubled.
        Gizmos.DrawCube(cameraDolly.PlayerBounds.center, cameraDolly.PlayerBounds.extents * 2);

    }

    /// <summary>
    /// Falls back to the global settings captured in Awake when the level does not override them.
    /// </summary>
    void UpdateColorParameters(LevelData levelData)
    {
        if (levelData.overrideGlobalBackgroundSettings)
        {
            currentBackgroundSettings = levelData.cameraBackgroundSettings;
        }
        else
        {
            currentBackgroundSettings = globalBackgroundSettings;
        }

        if (levelData.overrideLightSetup)
        {
            // All three ambient gradient colours get the same value, giving a flat ambient tint.
            RenderSettings.ambientGroundColor = levelData.lightSetup.ambientLightColor;
            RenderSettings.ambientEquatorColor = levelData.lightSetup.ambientLightColor;
            RenderSettings.ambientSkyColor = levelData.lightSetup.ambientLightColor;
        }
    }

    /// <summary>
    /// Scratch values for OnBeat. Both are reset to baseColor on every call.
    /// </summary>
    Color targetColor;
    Color nextColor;
    /// <summary>
    /// Keeps a two-colour pipeline. Off the beat, the colour prepared last time becomes current and
    /// a new next colour is drawn. On the beat, a fresh colour becomes current at once and the next
    /// colour stays baseColor.
    /// </summary>
    void OnBeat(AudioManager.TimelineInfo timelineInfo)
    {
        targetColor = currentBackgroundSettings.baseColor;
        nextColor = currentBackgroundSettings.baseColor;
        switch (currentBackgroundSettings.bgStyle)
        {
            case CameraBackgroundSettings.BackgroundStyle.randomColor:
                if (!IsSideChainActive)
                {
                    targetColor = nextBackgroundColor;
                    nextColor = UnityEngine.Random.ColorHSV
                    (
                        currentBackgroundSettings.hueMin,
                        currentBackgroundSettings.hueMax,
                        currentBackgroundSettings.satMin,
                        currentBackgroundSettings.satMax,
                        currentBackgroundSettings.intMin,
                        currentBackgroundSettings.intMax
                    );
                }
                else
                {
                    targetColor = UnityEngine.Random.ColorHSV
                    (
                       currentBackgroundSettings.hueMin,
                       currentBackgroundSettings.hueMax,
                       currentBackgroundSettings.satMin,
                       currentBackgroundSettings.satMax,
                       currentBackgroundSettings.intMin,
                       currentBackgroundSettings.intMax
                   );
                }
                break;

            case CameraBackgroundSettings.BackgroundStyle.randomOrder:
                if (!IsSideChainActive)
                {
                    targetColor = nextBackgroundColor;
                    int lastColorIndex = currentColorIndex;
                    // Random.Range with ints excludes the upper bound. The loop redraws while it
                    // repeats the previous index, for example count 3, last 1, draw 1 leads to a
                    // redraw.
                    do
                    {
                        currentColorIndex = UnityEngine.Random.Range(0, currentBackgroundSettings.bgColors.Count);
                    }
                    while (currentColorIndex == lastColorIndex && currentBackgroundSettings.bgColors.Count > 1);
                    nextColor = currentBackgroundSettings.bgColors[currentColorIndex];
                }
                else
                {
                    int lastIndex = currentColorIndex;
                    do
                    {
                        currentColorIndex = UnityEngine.Random.Range(0, currentBackgroundSettings.bgColors.Count);
                    }
                    while (currentColorIndex == lastIndex && currentBackgroundSettings.bgColors.Count > 1);
                    targetColor = currentBackgroundSettings.bgColors[currentColorIndex];
                }
                break;

            case CameraBackgroundSettings.BackgroundStyle.sequentialOrder:
                if (!IsSideChainActive)
                {
                    targetColor = nextBackgroundColor;
                    // Wraps around: with 3 colours, index 2 steps to 3 and resets to 0.
                    currentColorIndex++;
                    if (currentColorIndex >= currentBackgroundSettings.bgColors.Count)
                    {
                        currentColorIndex = 0;
                    }

                    nextColor = currentBackgroundSettings.bgColors[currentColorIndex];
                }
                else
                {
                    currentColorIndex++;
                    if (currentColorIndex >= currentBackgroundSettings.bgColors.Count)
                    {
                        currentColorIndex = 0;
                    }

                    targetColor = currentBackgroundSettings.bgColors[currentColorIndex];
                }
                break;
        }

        // Both fields are replaced on every beat, including baseColor for styles that set nothing.
        currentBackgroundColor = targetColor;
        nextBackgroundColor = nextColor;
    }

    /// <summary>
    /// Mathf.Lerp(0, 1, x) returns x clamped to the 0..1 range, so satMax becomes the curve value
    /// clamped.
    /// </summary>
    void HandleMeterChange(float value)
    {
        beatPrecision = value;
        if (scaleWithBeatPrecision)
        {
            currentBackgroundSettings.satMax = Mathf.Lerp(0, 1, beatPrecisionIntensityCurve.Evaluate(value));
        }
    }

    void HandleDeathEvent(Vector3 position, string levelId, bool killedByObject, PlayerBehavior playerRef)
    {
        // Shakes only for deaths caused by an object, and only when a CameraShake was found in the
        // parents.
        if (killedByObject && cameraShake)
        {
            cameraShake.StartShake(shakeProperties);
        }
    }

    void PlayerBehavior_OnPlayerPositionChanged(PlayerBehavior player, Vector3 position)
    {
        // More than one player implies a CameraDolly exists, which CalculateCameraSize needs.
        if(PlayerTransforms.Length > 1)
        {
            CalculateCameraSize();
        }
    }

    void UpdateTargetSize(float size)
    {
        // A size of 0 means use the default. With default 5 and factor 1.2, size 0 gives 6 and
        // size 8 gives 9.6.
        targetCameraSize = platformCameraSizeFactor * (size == 0 ? defaultCameraSize : size);
    }

    void OnLevelFinish(string currentId, string targetId, Vector3 anchorPoint)
    {
        // Uses the target level id, so colours switch as soon as loading starts.
        levelData = LevelDataHandler.GetLevelData(targetId);
        UpdateColorParameters(levelData);
    }

    void LevelObjectHandler_OnLevelAssembled(string levelId)
    {
        levelData = LevelDataHandler.GetLevelData(levelId);
        // Uses the level's start size when it overrides the camera size, otherwise 0, which
        // selects the default.
        UpdateTargetSize(levelData.overrideCameraSize ? levelData.startCameraSize : 0);
    }

    /// <summary>
    /// Overwrites the random-colour ranges on the active settings object, which is the global one
    /// unless a level override is active.
    /// </summary>
    public void UpdateBackgroundColorParameters(float hueMin, float hueMax, float satMin, float satMax, float intMin, float intMax)
    {
        currentBackgroundSettings.hueMin = hueMin;
        currentBackgroundSettings.hueMax = hueMax;
        currentBackgroundSettings.satMin = satMin;
        currentBackgroundSettings.satMax = satMax;
        currentBackgroundSettings.intMin = intMin;
        currentBackgroundSettings.intMax = intMax;
    }

    public void ToggleTopDownCamera()
    {
        // Returns without doing anything when no top-down camera is assigned.
        if (TopDownCamera == null) return;
        TopDownCamera.enabled = !TopDownCamera.enabled;
    }

    public void CalculateCameraSize()
    {
        MathFunctions.BoundsToViewportRect(cameraDolly.PlayerBounds, camera, out playerViewportRect);
        // Example: viewport x 0.1, width 0.6, aspect 1.5 gives (1 - 0.1 + 0.6) / 1.5 / 2 = 0.5.
        playerCameraSizeGrowPercent = (1 - Mathf.Abs(playerViewportRect.x) + playerViewportRect.width) / camera.aspect / 2;
        // The upper bound is the value itself, so this only keeps the percent from going below 0.
        playerCameraSizeGrowPercent = Mathf.Clamp(playerCameraSizeGrowPercent, 0, playerCameraSizeGrowPercent);
    }

    /// <summary>
    /// Casts from the camera toward the target, ignoring triggers and limited to the layer mask. It
    /// returns true when any hit within that distance carries the occluding tag.
    /// </summary>
    bool IsOccluded(Transform targetTransform)
    {
        occlusionRay.origin = transform.position;
        occlusionRay.direction = (targetTransform.position - this.transform.position).normalized;
        foreach (RaycastHit hit in Physics.RaycastAll(occlusionRay,
            Vector3.Distance(transform.position, targetTransform.position), occlusionLayermask, QueryTriggerInteraction.Ignore))
        {
            if (hit.distance > Vector3.Distance(transform.position, targetTransform.position))
            {
                continue;
            }

            if (hit.collider.gameObject.CompareTag(occludingObjects))
            {
                return true;
            }
        }
        return false;
    }
}
