/*
 * Trophy task that completes when the normal game mode reports finishing the level chosen in the
 * inspector.
 */
using RC.Level;
using UnityEngine;

namespace RC.DataItem
{
  public class TrTskCompletePlanet : BaseTrophyTask
  {
    #region INSPECTOR_FIELDS
    [SerializeField] private Level.Level.LevelName levelNameForFinish;
    #endregion
    #region BaseTrophyTask_IMPLEMENTATION
    /// <summary>
    /// Returns early when already connected, so the finish handler is not added twice.
    /// </summary>
    public override void ConnectToEvents()
    {
      if (connected)
      {
        return;
      }

      base.ConnectToEvents();
      GameModeNormal.FinishLevelAction += finishLevelReaction;
    }

    public override void DisconnectEvents()
    {
      if (!connected)
      {
        return;
      }

      base.DisconnectEvents();
      GameModeNormal.FinishLevelAction -= finishLevelReaction;
    }
    #endregion

    /// <summary>
    /// Only the configured level completes the task; other finished levels are ignored.
    /// </summary>
    private void finishLevelReaction(Level.Level.LevelName lvlName)
    {
      if (lvlName == levelNameForFinish)
      {
        completeTask();
      }
    }
  }
}
