/*
 * Carries a user name and password for the first login step.
 */
namespace JalriZo.Models
{
    public class LoginStep1Model
    {
        public string UserName { get; set; }
        public string Password { get; set; }
    }
}
