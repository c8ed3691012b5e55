/*
 * A plain settings object carrying one boolean flag, IsFirstLoad, with no behavior of its own.
 */
namespace Ixtelin.Welbevia.HueModel
{
    public class HueSetting
    {
        public bool IsFirstLoad { get; set; }
    }
}
