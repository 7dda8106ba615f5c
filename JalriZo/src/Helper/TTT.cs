/*
 * Declares a second TTT, in the Helper namespace, holding Name and SurName.
 */
namespace JalriZo.Helper
{
    public class TTT
    {
        public string Name { get; set; }
        public string SurName { get; set; }
    }
}
