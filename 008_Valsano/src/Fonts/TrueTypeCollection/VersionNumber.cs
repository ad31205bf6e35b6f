/*
 * Holds a font version as a major and minor short pair, set once by the constructor and read-only
 * outside the class.
 */
namespace Fonts.TrueTypeCollection
{
    internal class VersionNumber
    {
        public short Major
        {
            get;
            private set;
        }

        public short Minor
        {
            get;
            private set;
        }


        public VersionNumber( short major, short minor)
        {
            this.Major = major;
            this.Minor = minor;

        }
    }
}
