/*
 * Carries a player's avatar description bytes and whether that player is the house.
 */
namespace myChristmas
{
    public class LivePlayer
    {
        public byte[] AvatarDescription { get; set; }

        public bool isHouse;
        public LivePlayer(bool isHouse)
        {
            this.isHouse = isHouse;
        }
    }
}
