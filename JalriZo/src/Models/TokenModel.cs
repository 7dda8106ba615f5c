/*
 * Holds the auth and access tokens, each with an optional expiry time, plus the one-time code
 * method.
 */
using JalriZo.Helper;
using System;

namespace JalriZo.Models
{
    public class TokenModel
    {
        public string AuthToken { get; set; }
        public string AccessToken { get; set; }
        public DateTime? AuthTokenExpirationDate { get; set; }
        public DateTime? AccessTokenExpirationDate { get; set; }
        public OtpMethodEnum OTPMethod { get; set; }
    }
}
