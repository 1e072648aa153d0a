/*
 * Records this button's stage as LevelManager.StageNumber, then opens that stage's screen.
 */
using UnityEngine;

public class StageButton : MonoBehaviour {
    public int stage;

    public void SetStage() {
        LevelManager.StageNumber = stage;
        StageSelectManager.instance.OpenStageScreen(stage);
    }
}
