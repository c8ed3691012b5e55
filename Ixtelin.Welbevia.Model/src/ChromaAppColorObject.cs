/*
 * Pairs an application name with its color as two plain string fields.
 */
namespace Ixtelin.Welbevia.Model
{
    public class ChromaAppColorObject
    {
        public string AppName;
        public string AppColor;
    }
}
