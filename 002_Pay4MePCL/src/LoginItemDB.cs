/*
 * Stored login row; the code keeps a single row with ID 0 that holds the account id, the
 * authentication id and the dialing prefix.
 */
using SQLite;

namespace Pay4MePCL
{
    public class LoginItemDB 
    {

        [PrimaryKeyAttribute]
        public int ID { get; set; }
        public string accountId { get; set; }
        public string authenticationId { get; set; }
        public string prefix { get; set; }
    }

}
