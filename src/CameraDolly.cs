/*
 * Moves a camera rig each frame toward a target point built from a set of tracked transforms,
 * easing each axis at its own rate. Transforms join and leave that set through player add/remove
 * events and editor grid initialize/destroy events. The anchor is the bounds center for two or
 * more transforms, the single position for one, and otherwise the last anchor computed. When a
 * gravity point exists, the target is blended between it and the anchor by a weight. That weight
 * is forced to 1 while a level loads and reloaded from level data once the level is assembled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Sirenix.OdinInspector;

public class CameraDolly : MonoBehaviour {
    /// <summary>
    /// Portrait screens (aspect below 1) outside credits levels always use the mobile portrait
    /// default, overriding both the per-level weight and the load-time value of 1.
    /// </summary>
    public float PlayerGravityWeight {
        get { 
            if (CameraBehavior.Instance.ScreenAspect < 1f && LevelDataHandler.CurrentLevelData.type != LevelData.LevelType.credits) {
                return this.defaultPlayerGravityWeightMobilePortrait;
            }
            return this.playerGravityWeight;
        }
    }
    public Bounds PlayerBounds {
        get { return this.playerBounds; }
    }
    public Transform[] PlayerTransforms {
        get { return this.playerTransforms; }
    }

    /// <summary>
    /// Replaced with a new array on every change rather than edited in place; starts empty so the
    /// Length checks in GetAnchorPoint need no null test.
    /// </summary>
    private Transform[] playerTransforms = new Transform[0];
    /// <summary>
    /// Kept between frames so that with no tracked transforms the camera keeps aiming at the last
    /// anchor, or at the origin before any exists.
    /// </summary>
    private Vector3 anchorPoint = Vector3.zero;

    [SerializeField, Range(0f, 1f)]
    private float defaultPlayerGravityWeight = 0.5f;
    [SerializeField, Range(0f, 1f)]
    private float defaultPlayerGravityWeightMobilePortrait = 0.9f;
    [SerializeField]
    private float smoothX = .5f;
    [SerializeField]
    private float smoothY = 1.0f;
    [SerializeField]
    private float smoothZ = .5f;
    private float newX, newY, newZ;
    private Vector3 targetPosition;
    private Bounds playerBounds;
    [SerializeField]
    private Vector3 offset;
    [ShowInInspector, ReadOnly]
    private float playerGravityWeight;

    /// <summary>
    /// Unsubscribing before subscribing keeps each handler registered once even if OnEnable runs
    /// again without OnDisable.
    /// </summary>
    private void OnEnable() {
        PlayerBehavior.OnPlayerAdded -= this.HandleOnPlayerAdded;
        PlayerBehavior.OnPlayerAdded += this.HandleOnPlayerAdded;
        PlayerBehavior.OnPlayerRemoved -= this.HandleOnPlayerRemoved;
        PlayerBehavior.OnPlayerRemoved += this.HandleOnPlayerRemoved;

        GameManager.OnLevelLoadingStarted -= this.GameManager_OnLevelLoading;
        GameManager.OnLevelLoadingStarted += this.GameManager_OnLevelLoading;
        LevelObjectHandler.OnLevelAssembled -= this.LevelObjectHandler_OnLevelAssembled;
        LevelObjectHandler.OnLevelAssembled += this.LevelObjectHandler_OnLevelAssembled;

        RuntimeLevelEditor.OnGridInitialized -= this.AddTransform;
        RuntimeLevelEditor.OnGridInitialized += this.AddTransform;
        RuntimeLevelEditor.OnGridDestroyed -= this.RemoveTransform;
        RuntimeLevelEditor.OnGridDestroyed += this.RemoveTransform;
    }

    private void OnDisable() {
        PlayerBehavior.OnPlayerAdded -= this.HandleOnPlayerAdded;
        PlayerBehavior.OnPlayerRemoved -= this.HandleOnPlayerRemoved;

        GameManager.OnLevelLoadingStarted -= this.GameManager_OnLevelLoading;
        LevelObjectHandler.OnLevelAssembled -= this.LevelObjectHandler_OnLevelAssembled;

        RuntimeLevelEditor.OnGridInitialized -= this.AddTransform;
        RuntimeLevelEditor.OnGridDestroyed -= this.RemoveTransform;
    }

    private void Start() {
        LevelData currentLevelData = LevelDataHandler.CurrentLevelData;
        // A level weight of zero or below counts as unset and falls back to the default.
        this.playerGravityWeight = currentLevelData.cameraPlayerWeight > 0f ? currentLevelData.cameraPlayerWeight : this.defaultPlayerGravityWeight;
        this.targetPosition = this.GetAnchorPoint();
        // Snaps to the target so the first frames do not ease in from the rig's scene position.
        this.transform.position = this.targetPosition;
    }

    private void LateUpdate() {
        this.targetPosition = this.GetAnchorPoint();
        // The step is deltaTime divided by smoothing; at 60 fps with smoothX 0.5 that is about
        // 0.033, closing roughly 3.3% of the gap per frame. Lerp clamps the step to 1, so a frame
        // longer than the smoothing time snaps to the target.
        this.newX = Mathf.Lerp(this.transform.position.x, this.targetPosition.x, Time.deltaTime / this.smoothX);
        this.newY = Mathf.Lerp(this.transform.position.y, this.targetPosition.y, Time.deltaTime / this.smoothY);
        this.newZ = Mathf.Lerp(this.transform.position.z, this.targetPosition.z, Time.deltaTime / this.smoothZ);
        this.transform.position = new Vector3 (this.newX, this.newY, this.newZ);
    }

    private Vector3 GetAnchorPoint() {
        if(this.PlayerTransforms.Length > 1) {
            MathFunctions.GetBoundsNonAlloc(ref this.playerBounds, this.PlayerTransforms);
            this.anchorPoint = this.playerBounds.center;
        } else if(this.PlayerTransforms.Length > 0) {
            this.anchorPoint = this.PlayerTransforms[0].position;
        }
        if(CameraGravityPoint.HasCenterOfGravity) {
            // Weight 1 gives the anchor alone and 0 the gravity point alone; with a gravity point
            // at (0,0,0), an anchor at (10,0,0) and weight 0.9, the result is (9,0,0) before the
            // offset.
            return Vector3.Lerp(CameraGravityPoint.CenterOfGravity, this.anchorPoint, this.PlayerGravityWeight) + this.offset;
        }
        return this.anchorPoint + this.offset;
    }

    /// <summary>
    /// Duplicates are ignored, so a transform reported by more than one event source is counted
    /// once.
    /// </summary>
    private void AddTransform(Transform t) {
        List<Transform> transformList = this.playerTransforms.ToList();
        if(!transformList.Contains(t)) {
            transformList.Add(t);
            this.playerTransforms = transformList.ToArray();
            Debug.LogFormat("Added {0} to playerTransforms", t);
        }
    }

    private void RemoveTransform(Transform t) {
        List<Transform> transformList = this.playerTransforms.ToList();
        if(transformList.Contains(t)) {
            transformList.Remove(t);
            this.playerTransforms = transformList.ToArray();
            Debug.LogFormat("Removed {0} from playerTransforms", t);
        }
    }

    private void HandleOnPlayerRemoved(PlayerBehavior playerBehavior) {
        this.RemoveTransform(playerBehavior.transform);
    }

    private void HandleOnPlayerAdded(PlayerBehavior playerBehavior) {
        this.AddTransform(playerBehavior.transform);
    }

    private void LevelObjectHandler_OnLevelAssembled(string levelId) {
        LevelData levelData = LevelDataHandler.GetLevelData(levelId);
        // Same fallback rule as Start, but reads the data for the assembled level's id.
        this.playerGravityWeight = levelData.cameraPlayerWeight > 0f ? levelData.cameraPlayerWeight : this.defaultPlayerGravityWeight;
    }

    private void GameManager_OnLevelLoading(string prevLevelId, string targetLevelId, Vector3 anchorPoint) {
        // A weight of 1 makes the camera follow only the players during loading, except where the
        // portrait override applies.
        this.playerGravityWeight = 1f;
    }

    public void SetOffset(Vector3 offset) {
        this.offset = offset;
    }

}
