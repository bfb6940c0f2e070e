namespace ValbeLia.IxtadorCore.Domain.ModelProperties
{
    /// <summary>
    /// A short text of the domain, such as a name or a serial number. Two texts are equal when
    /// their characters are.
    /// </summary>
    public class ShortText
    {
        private readonly string text;

        public ShortText(string text)
        {
            this.text = text;
        }

        public static explicit operator string(ShortText shortText)
        {
            return shortText == null ? null : shortText.text;
        }

        public override bool Equals(object obj)
        {
            var that = obj as ShortText;
            return that != null && text == that.text;
        }

        public override int GetHashCode()
        {
            return text == null ? 0 : text.GetHashCode();
        }

        public override string ToString()
        {
            return text;
        }
    }
}
