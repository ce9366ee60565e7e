/*
 * Plain data object for a user that starts with the login label as NickName and zero Yunbi.
 */
namespace OCR
{
    public class User
    {
        public virtual long Id { get; set; }
        public string Phone { get; set; }

        public string NickName { get; set; }

        public int Yunbi { get; set; }

        public bool Enabled { get; set; }
        public User()
        {
            this.NickName = "登录";
            this.Yunbi = 0;
        }
    }
}
