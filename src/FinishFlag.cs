using RC;
using RC.CarElement;
using UnityEngine;

/// <summary>
/// The level's finish flag (under LevelConfig.FinishFlagGoCont). Its x position sets the level length
/// (CurrentLevel.maxLevelLenght, in meters as CarBlackBox counts them); the first rover part to touch it while
/// the race runs ends the race as finished and plays the finish pointer animation, which opens SplashFinish.
/// </summary>
public class FinishFlag : MonoBehaviour
{
    private bool wasTriggered;

    private void Awake()
    {
        CoreData.CurrentLevel.maxLevelLenght = transform.position.x / CarBlackBox.METRIC_COEFF;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (wasTriggered || other.GetComponentInParent<Part>() == null)
            return;
        if (CoreData.gameState != CoreData.GameState.gameRuning && CoreData.gameState != CoreData.GameState.returnToGame)
            return;

        wasTriggered = true;
        CoreData.gameState = CoreData.GameState.finish;
        CoreData.gameMode.OnFinishFlag();
        FindObjectOfType<PointerFinishAnimationController>().Play();
    }
}
