/*
 * Pairs display text with a value, and combo boxes show Text through ToString.
 */
namespace JalriZo.Helper
{
    public class ComboboxItem
    {
        public string Text { get; set; }
        public string Value { get; set; }

        public override string ToString()
        {
            return Text.ToString();
        }
    }
}
