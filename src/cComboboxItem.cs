/*
 * Pairs display text with a value; ToString returns Text, so a ComboBox with no DisplayMember
 * lists each item by its text.
 */
namespace ValsaTro
{
    public class cComboboxItem
    {
        public string Text { get; set; }
        public string Value { get; set; }

        public cComboboxItem(string text, string value)
        {
            Text = text;
            Value = value;
        }

        public override string ToString()
        {
            return Text;
        }
    }
}
