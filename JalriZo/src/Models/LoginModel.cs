/*
 * Holds a user name, password and one-time code for a login request.
 */
using System.Xml.Serialization;

namespace JalriZo.Models
{
    public class LoginModel
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public string OTP { get; set; }
    }
}
