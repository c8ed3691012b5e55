/*
 * Holds a game name with its default and custom image strings.
 */
namespace Ixtelin.Welbevia.Model
{
    public class CoverArtObject
    {
        public string gameName;
        public string GameDefaultImage;
        public string GameCustomImage;

        public CoverArtObject()
        {
        }
    }
}
