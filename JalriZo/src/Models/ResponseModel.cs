/*
 * Wraps a reply as a message and a status, and the generic form adds a typed Data payload.
 */
using JalriZo.Helper;

namespace JalriZo.Models
{
    public class ResponseModel
    {
        public string Message { get; set; }
        public ResponseStatusEnum Status { get; set; }
    }

    public class ResponseModel<T>
    {
        public string Message { get; set; }
        public ResponseStatusEnum Status { get; set; }
        public T Data { get; set; }
    }
}
