/*
 * Plain record of one level's settings: name, gravity, unlock cost, menu position and completion
 * awards.
 */
namespace RC.DataItem
{
    public class LevelProp
    {
        public Level.Level.LevelName Name;
        public float GravityForce;
        public int Cost = 0;
        public int LevelPositionInMenu = 0;
		public int AwardForFirstComplete = 0;
		public int AwardForComplete = 0;
    }
}
