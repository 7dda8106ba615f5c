/*
 * Names the account and the start and end dates of a statement request.
 */
using System;

namespace JalriZo.Models
{
    public class StatementRequestModel
    {
        public String AccountNumber { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
    }
}
