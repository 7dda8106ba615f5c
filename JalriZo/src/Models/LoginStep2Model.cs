/*
 * Pairs an auth token with a one-time code for the second login step.
 */
namespace JalriZo.Models
{
    public class LoginStep2Model
    {
        public string AuthToken { get; set; }
        public string OTP { get; set; }
    }
}
