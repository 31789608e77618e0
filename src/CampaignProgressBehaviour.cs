/*
 * Computes campaign completion as a percentage from each campaign level's save data. It shows the
 * result in a text mesh and as a localized text parameter, and requests completion achievements.
 * It recalculates on Start and whenever SaveDataHandler raises OnChange, and stops listening on
 * destroy. It also sets the static blink flag that LightBadgeBehaviour reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Sirenix.OdinInspector;
using Polyglot;
using Vectronom.API;

public class CampaignProgressBehaviour : MonoBehaviour {
    public TextMesh text;
    void Start() {
        // Removing before adding keeps the handler registered at most once.
        SaveDataHandler.OnChange -= UpdateProgress;
        SaveDataHandler.OnChange += UpdateProgress;
        UpdateProgress();
    }
    void OnDestroy() {
        SaveDataHandler.OnChange -= UpdateProgress;
    }
    [Button()]
    public void UpdateProgress() {
        // Campaign levels are the distinct source ids of the connection sheet, keeping only plain
        // levels, so a level that appears only as a connection target is not counted.
        IEnumerable<LevelData> levels = Singleton<GameManager>.Instance.CampaignLevelConnectionSheet.Connections.Select(conn => conn.FromLevelId)
            .Distinct()
            .Select(id => LevelDataHandler.GetLevelData(id))
            .Where(data => data.type == LevelData.LevelType.level);

        int levelCount = levels.Count();
        int beaten = levels.Count(data => SaveDataHandler.GetLevelSaveData(data.id).wasBeaten);
        var badges = levels.Aggregate(new { AllPickups = 0, NoDeath = 0, PerfectBP = 0 }, (count, data) => {
            var save = SaveDataHandler.GetLevelSaveData(data.id);
            return new {
                AllPickups = count.AllPickups + (save.badgeAllPickups ? 1 : 0),
                NoDeath = count.NoDeath + (save.badgeNoDeath ? 1 : 0),
                PerfectBP = count.PerfectBP + (save.badgePerfectBP ? 1 : 0)
            };
        });
        float totalBadges = badges.AllPickups + badges.NoDeath + badges.PerfectBP;

        // Beaten levels weigh 70% and badges 30%, with three badges possible per level. For
        // example, 10 levels with 8 beaten and 15 badges give 0.8 * 0.7 + 15 / 10 / 3 * 0.3 = 0.56
        // + 0.15 = 0.71.
        float progress = (float)beaten / levelCount * 0.7f +
            totalBadges / levelCount / 3f * 0.3f;

        // The threshold just under 1 absorbs float rounding, so full completion still counts.
        bool blinking = progress > 0.9999f;
        if (progress > 0.9999f)
            Singleton<APIManager>.Instance.Backend?.GetAchievement("HUNDRED_PERCENT");

        LightBadgeBehaviour.Blink = blinking;

        if (badges.AllPickups == levelCount)
            Singleton<APIManager>.Instance.Backend?.GetAchievement("ALL_ALLPICKUPS");
        if (badges.NoDeath == levelCount)
            Singleton<APIManager>.Instance.Backend?.GetAchievement("ALL_ALLNODEATH");
        if (badges.PerfectBP == levelCount)
            Singleton<APIManager>.Instance.Backend?.GetAchievement("ALL_PERFECTBP");


        // Flooring makes 0.996 show as 99% instead of rounding up to 100%.
        string progressText = string.Format("{0:0}", Mathf.Floor(progress * 100f)) + "%";
        if (text)
            text.text = progressText;

        LocalizedText localizedText = GetComponent<LocalizedText>();
        if (localizedText) {
            localizedText.ClearParameters();
            localizedText.AddParameter(progressText);
        }
    }
}
