/*
 * Describes one paper size as a name, a kind label and whole-number width and height, stored as
 * given with no unit or range check; text starts null and sizes start at zero.
 */
namespace braleLix
{
    public class Paper
    {
        public Paper() { }

        private int _width;
        private int _height;
        private string _name;
        private string _kind;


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

        public int Width
        {
            get { return _width; }
            set { _width = value; }
        }

        public int Height
        {
            get { return _height; }
            set { _height = value; }
        }
    }
}
