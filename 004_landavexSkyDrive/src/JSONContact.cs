/*
 * Holds one contact's identifier, name, friend and favorite flags and user identifier, all set by
 * the constructor and read-only outside the class.
 */
namespace landavex.SkyDrive
{
    public class JSONContact
    {
        public JSONContact(string id, string name, bool isFriend, bool isFavorite, string userID)
        {
            ID = id;
            Name = name;
            IsFriend = isFriend;
            IsFavorite = isFavorite;
            UserID = userID;
        }

        public string ID { get; private set; }

        public string Name { get; private set; }

        /// <summary>
        /// Both flags are stored independently, so any combination is allowed.
        /// </summary>
        public bool IsFriend { get; private set; }

        public bool IsFavorite { get; private set; }

        public string UserID { get; private set; }
    }
}
