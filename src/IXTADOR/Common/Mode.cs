namespace IXTADOR.Common
{
    /// <summary>
    /// Base of the named test modes: each mode is an instance identified by its display text.
    /// </summary>
    public class Mode
    {
        private readonly string text;

        protected Mode(string text)
        {
            this.text = text;
        }

        public override string ToString()
        {
            return this.text;
        }
    }
}
