/*
 * Holds the layout choices for one piece of content as plain read-write properties, with no
 * validation or conversion. Width and Height each carry their own unit, so read each with its
 * matching measure. IsLandscape is stored apart and never swaps them. Paper and PaperSource are
 * null until assigned.
 */
namespace braleLix
{
    public class ContentSettings
    {
        public ContentSettings() { }

        /// <summary>
        /// Width and Height choose units independently, and a new instance defaults both to mm, the
        /// first member.
        /// </summary>
        public enum ImageSizeMeasure { mm, cm, inches, pixels }

        /// <summary>
        /// A new instance defaults to none.
        /// </summary>
        public enum DuplexOptions { none, flipover, flipup }

        private bool _landscape;
        private bool _colour;
        private double _height;
        private double _width;
        private ImageSizeMeasure _widthmeasure;
        private ImageSizeMeasure _heightmeasure;
        private Paper _paper;
        private PaperSource _papersource;
        private DuplexOptions _duplex;

        public bool IsLandscape
        {
            get { return _landscape; }
            set { _landscape = value; }
        }

        public DuplexOptions Duplex
        {
            get { return _duplex; }
            set { _duplex = value; }
        }

        public bool IsColour
        {
            get { return _colour; }
            set { _colour = value; }
        }

        public double Height
        {
            get { return _height; }
            set { _height = value; }
        }

        public double Width
        {
            get { return _width; }
            set { _width = value; }
        }

        public ImageSizeMeasure WidthMeasure
        {
            get { return _widthmeasure; }
            set { _widthmeasure = value; }
        }

        public ImageSizeMeasure HeightMeasure
        {
            get { return _heightmeasure; }
            set { _heightmeasure = value; }
        }

        public Paper Paper
        {
            get { return _paper; }
            set { _paper = value; }
        }

        public PaperSource PaperSource
        {
            get { return _papersource; }
            set { _papersource = value; }
        }
    }
}
