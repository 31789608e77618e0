// The prefab assets the game scene references: level blocks, the level parent and the player.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds every prefab the game scene hands to GameManager, PlayerManager and WorldspaceUIManager.
/// These are the block table, the level parent, the player and the worldspace labels. Each builder
/// returns new objects and does not cache them.
/// </summary>
public static class Prefabs
{
    /// <summary>Block types by id (the index in LevelBlocks); ids not listed stay empty.</summary>
    static readonly (int id, string name, string category, bool onTimeline, int pool)[] BlockTypes =
    {
        (0, "Ground", "Ground", true, 40),
        (2, "Respawn Point", "Gameplay", false, 4),
        (3, "Pickup", "Gameplay", true, 4),
        (4, "Level Exit", "Gameplay", false, 4),
        (6, "Timeline On", "Triggers", true, 2),
        (7, "Timeline Off", "Triggers", true, 2),
        (8, "Timeline Toggle", "Triggers", true, 2),
        (9, "Level State Trigger", "Triggers", true, 2),
        (14, "Empty Frame", "Hidden", true, 4),
        (44, "Checkpoint", "Gameplay", false, 2),
        (20, "Set Flag", "Triggers", false, 2),
        (21, "Camera Size", "Triggers", false, 2),
        (22, "Dark Mode Size", "Triggers", false, 2),
        (23, "Music Parameter", "Triggers", false, 2),
        (24, "One Shot", "Triggers", false, 2),
        (25, "Badge No Death", "Triggers", false, 1),
        (26, "Level Name", "Triggers", false, 1),
        (27, "Level Stats Label", "Triggers", false, 1),
        (28, "Total Stats Label", "Triggers", false, 1),
        (29, "Text Label", "Triggers", false, 1),
        (30, "Credits", "Triggers", false, 1),
        (65, "Endless Connector", "Endless", true, 8),
    };

    /// <summary>
    /// Builds a new array on each read, so a caller that edits its copy leaves the next read
    /// unchanged. Every id here has an entry in BlockTypes, and id 14 and the ids from 20 up are
    /// left out.
    /// </summary>
    public static int[] PlaceableBlockIds => new[] { 0, 2, 3, 4, 6, 7, 8, 9, 44 };

    public static LevelBlocks BuildLevelBlocks()
    {
        // LevelBlocks is a ScriptableObject, so it has to be made through CreateInstance rather
        // than with new.
        var levelBlocks = ScriptableObject.CreateInstance<LevelBlocks>();
        levelBlocks.name = "LevelBlocks";
        // The list length is the highest id plus one. BlockTypes is not sorted (44 comes before
        // 20), so every entry is scanned; with 65 the largest id, count ends at 66.
        int count = 0;
        foreach (var type in BlockTypes)
        {
            count = Mathf.Max(count, type.id + 1);
        }
        // Fills every index first so that blocks[id] is valid for any listed id. Unlisted ids such
        // as 1, 5 or 64 keep an empty name and category, a pool of zero and no prefab.
        for (int i = 0; i < count; i++)
        {
            levelBlocks.blocks.Add(new LevelBlockData { name = "", category = "", initialPoolAmount = 0 });
        }
        foreach (var type in BlockTypes)
        {
            // Indexing by id cannot go out of range, because count covers the largest id.
            var entry = levelBlocks.blocks[type.id];
            entry.name = type.name;
            entry.category = type.category;
            entry.canPlaceOnTimeline = type.onTimeline;
            entry.initialPoolAmount = type.pool;
            // The block's name is passed along because Renderer uses it to name the block's own
            // material.
            entry.prefab = BuildBlock(type.id, type.name);
        }
        return levelBlocks;
    }

    /// <summary>
    /// Every prefab first gets a LevelObject whose "type" is set to its id, and the switch then
    /// adds the parts for that id. An id with no case, such as 14 ("Empty Frame"), ends up with
    /// only the LevelObject.
    /// </summary>
    static GameObject BuildBlock(int id, string name)
    {
        var block = Engine.NewPrefab(name);
        block.AddComponent<LevelObject>().Set("type", id);
        switch (id)
        {
            // Ground is the solid block with art, plus the ground behaviour.
            case 0:
                Renderer(block);
                block.AddComponent<Collider>();
                block.AddComponent<GroundLevelObject>();
                break;
            // The respawn point is solid. It holds a material named after itself and a separate
            // pair of Respawn materials.
            case 2:
                Renderer(block);
                block.AddComponent<Collider>();
                Respawn(block);
                break;
            // The pickup has art, but no Collider is added here.
            case 3:
                Renderer(block);
                block.AddComponent<CollectablePickup>();
                break;
            // The Renderer call runs while the Set arguments are evaluated. The trigger therefore
            // receives a renderer whose material is named "Level Exit", along with two override
            // materials named "Exit Hub" and "Exit Other".
            case 4:
                block.AddComponent<Collider>();
                block.AddComponent<LevelFinishTrigger>()
                    .Set("renderer", Renderer(block))
                    .Set("overrideMaterialInHub", Material("Exit Hub"))
                    .Set("overrideMaterialInOther", Material("Exit Other"));
                break;
            case 6:
                block.AddComponent<TriggerTimelineOn>();
                break;
            case 7:
                block.AddComponent<TriggerTimelineOff>();
                break;
            case 8:
                block.AddComponent<TriggerTimelineToggle>();
                break;
            case 9:
                block.AddComponent<LevelStateTrigger>();
                break;
            // The checkpoint looks like the respawn point but gets no Collider, and it adds
            // DisableGameObjectOnTrigger.
            case 44:
                Renderer(block);
                Respawn(block);
                block.AddComponent<DisableGameObjectOnTrigger>();
                break;
            // Trigger blocks stand in the player's cell: no collider, no art.
            case 20:
                block.AddComponent<TriggerSetFlag>();
                break;
            case 21:
                block.AddComponent<TriggerCameraSizeChange>();
                break;
            case 22:
                block.AddComponent<TriggerDarkModeSize>();
                break;
            case 23:
                block.AddComponent<TriggerMusicParameterChange>();
                break;
            case 24:
                block.AddComponent<TriggerFmodOneShot>();
                break;
            case 25:
                // Only the NoDeath badge is wired here. The stat text is a "Value" child under
                // "Stat", not directly under the block.
                var badge = block.AddComponent<TriggerBadgeGet>();
                badge.badge = LevelSaveData.BadgeType.NoDeath;
                badge.badgeObject = Child(block, "Badge");
                badge.statObject = Child(block, "Stat");
                badge.statText = Text(badge.statObject, "Value");
                badge.badgeAudioEvent = "event:/sfx/badge";
                badge.statAudioEvent = "event:/sfx/stat";
                break;
            case 26:
                // The level name text sits under the "Name" wrapper, so the wrapper and the text
                // are separate objects.
                var levelName = block.AddComponent<TriggerLevelName>();
                levelName.wrapper = Child(block, "Name");
                levelName.text = Text(levelName.wrapper, "Value");
                levelName.audioEvent = "event:/sfx/levelname";
                break;
            case 27:
                // Both stats label triggers place their label one unit above the block.
                block.AddComponent<LevelStatsLabelTrigger>().Set("positionOffset", Vector3.up);
                break;
            case 28:
                block.AddComponent<TotalStatsLabelTrigger>().Set("positionOffset", Vector3.up);
                break;
            case 29:
                block.AddComponent<SimpleUILabelTrigger>();
                break;
            case 30:
                block.AddComponent<TriggerCredits>();
                break;
            // The endless connector is a solid block with art, like ground, but it carries the
            // connector trigger instead.
            case 65:
                Renderer(block);
                block.AddComponent<Collider>();
                block.AddComponent<EndlessModeConnectorTrigger>();
                break;
        }
        return block;
    }

    /// <summary>
    /// Names the material after the block, so the "Ground" prefab's renderer gets a material named
    /// "Ground". Each call makes a new material, so no two blocks share one.
    /// </summary>
    static MeshRenderer Renderer(GameObject block)
    {
        var renderer = block.AddComponent<MeshRenderer>();
        renderer.sharedMaterial = Material(block.name);
        return renderer;
    }

    /// <summary>
    /// The off and on materials are new objects and stay separate from the block's own renderer
    /// material.
    /// </summary>
    static void Respawn(GameObject block)
    {
        block.AddComponent<RespawnPoint>()
            .Set("materialOff", Material("Respawn Off"))
            .Set("materialOn", Material("Respawn On"));
    }

    /// <summary>A blank material (no art); only its name tells the states apart.</summary>
    static Material Material(string name)
    {
        // Every call returns a new instance, so two materials with the same name are still
        // different objects.
        return new Material((Material)null) { name = name };
    }

    /// <summary>
    /// Returns the LevelObjectHandler component rather than its GameObject, because
    /// GameManager.levelParentPrefab is assigned that type.
    /// </summary>
    public static LevelObjectHandler BuildLevelParent()
    {
        var level = Engine.NewPrefab("Level").AddComponent<LevelObjectHandler>();
        level.gameObject.AddComponent<TwitchLevelEditor>();
        return level;
    }

    /// <summary>
    /// Tags the root "Player" and returns its PlayerBehavior, which Scenes passes to PlayerManager
    /// as playerPrefab.
    /// </summary>
    public static PlayerBehavior BuildPlayer()
    {
        var player = Engine.NewPrefab("Player");
        player.tag = "Player";
        var behavior = player.AddComponent<PlayerBehavior>();
        player.AddComponent<RewiredPlayerInput>();
        player.AddComponent<PlayerSessionStats>();
        player.AddComponent<EndlessModeScoring>();
        // A single particle entry targets the dyingSpike state and points at a particle system on
        // a "Death Particles" child of the player.
        player.AddComponent<PlayerParticleBehaviour>().ParticleBehaviours = new[]
        {
            new PlayerParticleBehaviour.ParticleBehaviour
            {
                hasToState = true,
                toState = PlayerBehavior.PlayerState.dyingSpike,
                particleSystems = new[] { Child(player, "Death Particles").AddComponent<ParticleSystem>() },
            },
        };
        player.AddComponent<PlayerDarkModeBehaviour>();
        // The animator, the animation controller and the skinned mesh live on a "Model" child,
        // kept apart from the root's gameplay components.
        var model = Child(player, "Model");
        model.AddComponent<Animator>();
        model.AddComponent<PlayerAnimationController>();
        model.AddComponent<SkinnedMeshRenderer>();
        return behavior;
    }

    /// <summary>The worldspace labels WorldspaceUIManager instantiates.</summary>
    public static WorldspaceUI[] BuildWorldspaceUI()
    {
        // Each label is built by Label, and its text fields are then bound to child objects by
        // name. Six labels are returned.
        var exit = Label<LevelExitLabel>("LevelExitLabel");
        exit.labelText = Text(exit.gameObject, "Label");
        var value = Label<PlayerStatsValueLabel>("PlayerStatsValueLabel");
        value.text = Text(value.gameObject, "Value");
        Child(value.gameObject, "Backdrop").AddComponent<MeshRenderer>();
        var stats = Label<LevelStatsLabel>("LevelStatsLabel");
        stats.levelNameValue = Text(stats.gameObject, "Level Name");
        stats.completionTimeValue = Text(stats.gameObject, "Completion Time");
        stats.bestTimeValue = Text(stats.gameObject, "Best Time");
        stats.beatPrecisionValue = Text(stats.gameObject, "Beat Precision");
        stats.deathsValue = Text(stats.gameObject, "Deaths");
        var single = Label<StatsLabelSingle>("StatsLabelSingle");
        single.text = Text(single.gameObject, "Value");
        var simple = Label<SimpleLabel>("SimpleLabel");
        simple.labelText = Text(simple.gameObject, "Label");
        var total = Label<TotalLevelStatsLabel>("TotalLevelStatsLabel");
        // The completion time entry is not in the returned array. TotalLevelStatsLabel holds it as
        // entryPrefab, and entries go under the "Entries" child.
        var entry = Engine.NewPrefab("CompletionTimeEntry").AddComponent<CompletionTimeEntry>();
        entry.Set("levelNameLabel", Text(entry.gameObject, "Level Name")).Set("completionTimeLabel", Text(entry.gameObject, "Completion Time"));
        // The two level ids match the levels in Scenes' FlagMappings.
        total.Set("entryPrefab", entry).Set("labelGroupParent", Child(total.gameObject, "Entries")).Set("levelIds", new[] { "level-01", "level-02" });
        return new WorldspaceUI[] { exit, value, stats, single, simple, total };
    }

    /// <summary>
    /// The constraint lets the caller get the typed label component back directly. The
    /// RectTransform, Canvas and CanvasGroup are on the root before T is added.
    /// </summary>
    static T Label<T>(string name) where T : WorldspaceUI
    {
        var root = Engine.NewPrefab(name);
        root.AddComponent<RectTransform>();
        root.AddComponent<Canvas>();
        root.AddComponent<CanvasGroup>();
        return root.AddComponent<T>();
    }

    /// <summary>
    /// Returns the Text component; its child GameObject can be reached through text.gameObject.
    /// </summary>
    static UnityEngine.UI.Text Text(GameObject parent, string name)
    {
        var text = Child(parent, name);
        text.AddComponent<RectTransform>();
        return text.AddComponent<UnityEngine.UI.Text>();
    }

    /// <summary>
    /// Passing false to SetParent keeps the child's local position, rotation and scale at their
    /// defaults, so it sits at the parent's origin. The method is public because Scenes builds its
    /// hierarchy with it.
    /// </summary>
    public static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        return child;
    }
}
