/*
 * Describes one paper source as three strings: a name, a kind and a raw kind. They are kept
 * unchecked and are null until set.
 */
namespace braleLix
{
    public class PaperSource
    {
        public PaperSource() { }

        private string _name;
        private string _kind;
        private string _rawkind;


        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string Kind
        {
            get { return _kind; }
            set { _kind = value; }
        }

        public string RawKind
        {
            get { return _rawkind; }
            set { _rawkind = value; }
        }
    }
}
